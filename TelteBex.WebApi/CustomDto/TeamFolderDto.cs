/*
 * Describes one folder with its child counts, size limits, creator, path, state and timestamps.
 */
using System;

namespace TelteBex.WebApi.CustomDto
{
    /// <summary>
    /// Number fields read 0 when unset; only createTime, modifyTime and isDeleted are nullable and
    /// can show a missing value.
    /// </summary>
    public class TeamFolderDto
    {
        public int alertSize { get; set; }
        public int childFileCount { get; set; }
        public int childFolderCount { get; set; }
        public string code { get; set; }
        public DateTime? createTime { get; set; }
        public int creatorId { get; set; }
        public string creatorName { get; set; }
        public int folderType { get; set; }
        public int id { get; set; }
        public bool? isDeleted { get; set; }
        /// <summary>
        /// maxFileSize and maxFolderSize are long, while size is int and tops out at 2,147,483,647.
        /// </summary>
        public long maxFileSize { get; set; }
        public long maxFolderSize { get; set; }
        public DateTime? modifyTime { get; set; }
        public string name { get; set; }
        public string path { get; set; }
        public int securityLevel { get; set; }
        public int size { get; set; }
        public int state { get; set; }
        public int type { get; set; }
    }
}
