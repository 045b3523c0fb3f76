/*
 * Plain data-transfer shapes with no behaviour of their own. DownloadReturnDto pairs a numeric
 * result and message with the identifiers, type, hash and URL of one region. EDocFileVerInfoResult
 * is a flat record of a file's identity, its current and last version details, its operators and
 * its display strings.
 */
namespace TelteBex.WebApi.EcmRecover
{
    /// <summary>
    /// nResult and msg carry the outcome, and the four Region fields describe the returned item. No
    /// validation or defaults are applied, so unset strings stay null.
    /// </summary>
    public class DownloadReturnDto
    {
        public int nResult { get; set; }
        public string msg { get; set; }
        public string RegionId { get; set; }
        public string RegionType { get; set; }
        public string RegionHash { get; set; }
        public string RegionUrl { get; set; }
    }
    /// <summary>
    /// Times such as fileCreateTime and fileModifyTime are held as strings, so assigning them does
    /// no parsing or time-zone conversion. Sizes and ids are int, so values above int.MaxValue
    /// cannot be held.
    /// </summary>
    public class EDocFileVerInfoResult
    {

        public int fileId { get; set; }
        public string fileName { get; set; }
        public string fileExtName { get; set; }
        public string fileCurVerNumStr { get; set; }
        public int fileCurVerId { get; set; }
        public int fileCurSize { get; set; }
        public string fileCurCode { get; set; }
        public string fileCurRemark { get; set; }
        public int parentFolderId { get; set; }
        public int fileCurrentOperatorId { get; set; }
        public string fileCreateTime { get; set; }
        public int fileCreateOperator { get; set; }
        public int fileCreateType { get; set; }
        public string fileArchiveTime { get; set; }
        public int fileArchiveOperator { get; set; }
        public string fileLastCode { get; set; }
        public string fileLastRemark { get; set; }
        public int fileLastSize { get; set; }
        public string fileLastVerExtName { get; set; }
        public int fileLastVerId { get; set; }
        public string fileLastVerName { get; set; }
        public string fileLastVerNumStr { get; set; }
        public int fileModifyOperator { get; set; }
        public string fileModifyTime { get; set; }
        public int fileState { get; set; }
        public int fileTotalSize { get; set; }
        public int fileType { get; set; }
        public string createUserName { get; set; }
        public string modifyUserName { get; set; }
        public string nowOrNewVersions { get; set; }
        public string modifyDateTime { get; set; }
        public string showFileSize { get; set; }
        public string fileNamePath { get; set; }

    }

}
