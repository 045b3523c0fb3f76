/*
 * Describes one file version: its code, creator, creation time and type, version and sub-version
 * numbers, folder, extension, file and version ids, size and security state. Times are kept as
 * strings.
 */
namespace TelteBex.WebApi.EcmRecover
{
    public class FileRightDto
    {
        public string fileVerCode { get; set; }

        public string creatorName { get; set; }

        public int createOperatorId { get; set; }

        public string createTime { get; set; }

        public int createType { get; set; }

        public int subVerNum { get; set; }

        public int dirId { get; set; }

        public int fileVerNum { get; set; }

        public string fileVerExtName { get; set; }

        public int fileId { get; set; }

        public string fileRemark { get; set; }

        public int fileSize { get; set; }

        public int fileVerId { get; set; }

        public string fileName { get; set; }

        public int secState { get; set; }
    }
}
