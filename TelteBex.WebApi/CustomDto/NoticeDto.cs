/*
 * Holds a notice made of a tag, a key, an event and string data. The @ prefix lets the C# keyword
 * event serve as a property name, which serializes as "event".
 */
namespace TelteBex.WebApi.CustomDto
{
    public class NoticeDto
    {
        public string tag { get; set; }

        public string key { get; set; }

        public string @event { get; set; }

        public string data { get; set; }
    }
}
