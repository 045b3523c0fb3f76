/*
 * Holds a result envelope made of a string payload, its description, an integer result code and a
 * message.
 */
namespace TelteBex.WebApi.CustomDto
{
    public class BorrowResult
    {
        public string data { get; set; }

        public string dataDescription { get; set; }

        public int result { get; set; }

        public string message { get; set; }
    }
}
