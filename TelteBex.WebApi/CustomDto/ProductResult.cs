/*
 * Holds a result pair made of an integer result code and a string data payload.
 */
namespace TelteBex.WebApi.CustomDto
{
    public class ProductResult
    {
        public int result { get; set; }

        public string data { get; set; }
    }
}
