/*
 * Holds a code and message pair, with the code kept as a string rather than an int.
 */
namespace TelteBex.WebApi.CustomDto
{
    public class ResultMsg
    {
        public string code { get; set; }

        public string message { get; set; }

    }
}
