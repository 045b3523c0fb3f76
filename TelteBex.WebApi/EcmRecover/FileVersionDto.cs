/*
 * Holds file version entries and their list result. FileVersionDto describes one version: creator,
 * time, folder, extension, size, version numbers and version code. FileVersionReturnDto wraps a
 * list of them with a result code and a permission value. Its totalCount is a separate field from
 * the list's own Count.
 */
using System.Collections.Generic;

namespace TelteBex.WebApi.EcmRecover
{
    public class FileVersionDto
    {
        public string createOperator { get; set; }

        public int createOperatorId { get; set; }

        public string createTime { get; set; }

        public int createType { get; set; }

        public int dirId { get; set; }

        public string extName { get; set; }

        public int fileId { get; set; }

        public int fileSize { get; set; }

        /// <summary>
        /// createType and fileVerCreateType are two distinct int fields, and both are kept exactly
        /// as received.
        /// </summary>
        public int fileVerCreateType { get; set; }

        public int fileVerId { get; set; }

        public string name { get; set; }

        public string remark { get; set; }

        public int secState { get; set; }

        public int subVerNum { get; set; }

        public string verCode { get; set; }

        public int verNum { get; set; }

    }

    public class FileVersionReturnDto
    {
        public int fileVerPermission { get; set; }

        public int result { get; set; }

        public int totalCount { get; set; }

        public List<FileVersionDto> fileVersion { get; set; }

    }


}
