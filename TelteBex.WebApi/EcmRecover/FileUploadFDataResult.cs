/*
 * Holds an upload result. FileUploadFResult carries an int result, a reason, a secondPass flag and
 * a FileUploadFDataResult whose ids and region fields are all strings. data stays null when the
 * reply omits it.
 */
namespace TelteBex.WebApi.EcmRecover
{
    public class FileUploadFDataResult
    {
        public string FileId { get; set; }

        public string FileVerId { get; set; }

        public string ParentFolderId { get; set; }

        public string RegionHash { get; set; }

        public string RegionId { get; set; }

        public string RegionType { get; set; }

        public string RegionUrl { get; set; }
    }

    public class FileUploadFResult
    {
        public int result { get; set; }

        public string reason { get; set; }

        public FileUploadFDataResult data { get; set; }

        public bool secondPass { get; set; }
    }
}
