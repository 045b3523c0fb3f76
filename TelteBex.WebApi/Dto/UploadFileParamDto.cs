/*
 * Holds an upload request whose ids, name, size and type are all strings. fileSize is included, so
 * no numeric check happens here.
 */
namespace TelteBex.WebApi.Dto
{
    public class UploadFileParamDto
    {
        public string fileId { get; set; }

        public string token { get; set; }

        public string folderId { get; set; }

        public string fileName { get; set; }

        public string fileSize { get; set; }

        public string fileType { get; set; }
    }
}
