/*
 * Wraps a single WatermarkDto with an integer result code, and watermark stays null when the reply
 * omits it.
 */
namespace TelteBex.WebApi.EcmRecover
{
    public class WatermarkReturnDto
    {
        public int result { get; set; }

        public WatermarkDto watermark { get; set; }
    }
}
