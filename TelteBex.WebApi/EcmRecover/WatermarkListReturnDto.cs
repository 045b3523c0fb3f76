/*
 * Wraps a list of WatermarkDto entries with an integer result code.
 */
using System.Collections.Generic;

namespace TelteBex.WebApi.EcmRecover
{
    public class WatermarkListReturnDto
    {
        public int result { get; set; }

        public List<WatermarkDto> watermarklist { get; set; }
    }
}
