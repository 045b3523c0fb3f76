/*
 * Describes a file at a specific version: identity, size, editor and creator, current operator,
 * and the current and last version ids with their number strings. It also holds state, folder and
 * paths, security level, validity times and a set of bool flags for viewing and editing. Times are
 * strings and the flags are non-nullable, so an omitted flag reads false.
 */
namespace TelteBex.WebApi.EcmRecover
{
    public class SpecificVerFileDto
    {
        public int id { get; set; }

        public string name { get; set; }

        public int size { get; set; }

        public int type { get; set; }

        public string code { get; set; }

        public string modifyTime { get; set; }

        public int editorId { get; set; }

        public string editorName { get; set; }

        public string createTime { get; set; }

        public int creatorId { get; set; }

        public string creatorName { get; set; }

        public string currentOperator { get; set; }

        public int currentOperatorId { get; set; }

        public int curVerId { get; set; }

        public int lastVerId { get; set; }

        public string curVerNumStr { get; set; }

        public string lastVerNumStr { get; set; }

        public int state { get; set; }

        public string remark { get; set; }

        public int parentFolderId { get; set; }

        public string path { get; set; }

        public string namePath { get; set; }

        public string incId { get; set; }

        public string checkOutTime { get; set; }

        public int permission { get; set; }

        public int fileType { get; set; }

        public bool isDeleted { get; set; }

        public bool isIsolated { get; set; }

        public int securityLevelId { get; set; }

        public string securityLevelName { get; set; }

        public int secLevelDegree { get; set; }

        public string effectiveTime { get; set; }

        public string expirationTime { get; set; }

        /// <summary>
        /// isfavorite is all lowercase here, while FileInfoForSdkResult uses isFavorite, so the two
        /// classes expect different keys.
        /// </summary>
        public bool isfavorite { get; set; }

        /// <summary>
        /// FileCipherText and FileSecurityscan keep an uppercase first letter. Without a naming
        /// policy, they serialize with that capital, unlike the other keys.
        /// </summary>
        public bool FileCipherText { get; set; }

        public bool isCodeRules { get; set; }

        public string extName { get; set; }

        public bool isViewDraft { get; set; }

        public bool isErmsSplitFileName { get; set; }

        public bool isViewCompressed { get; set; }

        public bool canExtEdit { get; set; }

        public int FileSecurityscan { get; set; }
    }
}
