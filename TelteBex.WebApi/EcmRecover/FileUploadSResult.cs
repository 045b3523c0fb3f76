/*
 * Reports upload progress with an upload id, a file name, status text, a message, an int percent,
 * an error code and a nullable tag.
 */
namespace TelteBex.WebApi.EcmRecover
{
    public class FileUploadSResult
    {
        public string uploadId { get; set; }

        public string filename { get; set; }

        public string status { get; set; }

        public string message { get; set; }

        public int percent { get; set; }

        public int errorCode { get; set; }

        public bool? tag { get; set; }
    }
}
