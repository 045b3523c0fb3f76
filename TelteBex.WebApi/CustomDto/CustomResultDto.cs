/*
 * Holds a generic result envelope made of an integer code, a payload of type T and a message.
 */
namespace TelteBex.WebApi.CustomDto
{
    public class CustomResultDto<T>
    {
        public int code { get; set; }

        public T data { get; set; }

        public string message { get; set; }
    }
}
