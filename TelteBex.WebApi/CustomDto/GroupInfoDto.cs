/*
 * Describes a group, with its creator held both as an id and as a name. identityId, groupType and
 * sort are non-nullable ints that read 0 when absent. isPersonal, isSystem and createTime are
 * nullable and stay null.
 */
using System;

namespace TelteBex.WebApi.CustomDto
{
    public class GroupInfoDto
    {
        public string id { get; set; }

        public int identityId { get; set; }

        public string code { get; set; }

        public int groupType { get; set; }

        public string thirdPartId { get; set; }

        public string name { get; set; }

        public bool? isPersonal { get; set; }

        public bool? isSystem { get; set; }

        public DateTime? createTime { get; set; }

        public string creatorId { get; set; }

        public string creatorName { get; set; }

        public int sort { get; set; }

        public string remark { get; set; }
    }
}
