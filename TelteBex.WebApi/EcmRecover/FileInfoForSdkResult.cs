/*
 * Describes a file: identity and name, creator and current operator, and the current and last
 * version ids with their version-number strings. It also covers state, parent folder and paths,
 * security level, validity times, and permission flags such as canPreview and canDownload. Ids and
 * sizes are ints and times are strings, so no date parsing happens here.
 */
namespace TelteBex.WebApi.EcmRecover
{
    public class FileInfoForSdkResult
    {
        public int fileId { get; set; }

        public string fileName { get; set; }

        /// <summary>
        /// fileSize is an int, so it holds values only up to int.MaxValue, which is 2,147,483,647.
        /// </summary>
        public int fileSize { get; set; }

        public string code { get; set; }

        public string fileModifyTime { get; set; }

        public string editorName { get; set; }

        public string fileCreateTime { get; set; }

        public int creatorId { get; set; }

        public string creatorName { get; set; }

        public string fileCreateOperatorName { get; set; }

        public string currentOperator { get; set; }

        public int currentOperatorId { get; set; }

        public int currentVersionId { get; set; }

        public int lastVersionId { get; set; }

        /// <summary>
        /// The version numbers arrive as display strings, separate from the int version ids
        /// currentVersionId and lastVersionId.
        /// </summary>
        public string fileCurVerNumStr { get; set; }

        public string fileLastVerNumStr { get; set; }

        public int fileState { get; set; }

        public string fileRemark { get; set; }

        public int parentFolderId { get; set; }

        public string filePath { get; set; }

        public string fileNamePath { get; set; }

        public string incId { get; set; }

        public string fileArchiveTime { get; set; }

        public int permission { get; set; }

        public int fileType { get; set; }

        /// <summary>
        /// isDeleted and the other bools are non-nullable, so an omitted key reads as false.
        /// </summary>
        public bool isDeleted { get; set; }

        public int securityLevelId { get; set; }

        public string secLevelName { get; set; }

        public int secLevelDegree { get; set; }

        public string effectiveTime { get; set; }

        public string expirationTime { get; set; }

        public bool isFavorite { get; set; }

        public bool fileCipherText { get; set; }

        public bool isCodeRules { get; set; }

        public string fileExtName { get; set; }

        public int relateMode { get; set; }

        public bool canPreview { get; set; }

        public bool canDownload { get; set; }

        public bool canDeleteFile { get; set; }

        public int attachType { get; set; }

        public string fileLastVerExtName { get; set; }
    }
}
