/*
 * Describes a department with its parent link, identity ids, manager position, sort order and
 * validity times. The ints, the bool and the DateTimes are nullable, so an absent value stays null
 * instead of defaulting to 0, false or DateTime.MinValue.
 */
using System;

namespace TelteBex.WebApi.CustomDto
{
    public class DepartmentInfoDto
    {
        public string id { get; set; }

        public string parentId { get; set; }

        public int? parentIdentityId { get; set; }

        public string parentName { get; set; }

        public int? identityId { get; set; }

        public string thirdPartId { get; set; }

        public string code { get; set; }

        public string managerPositionId { get; set; }

        public int? managerPositionIdentityId { get; set; }

        public string name { get; set; }

        public int? sort { get; set; }

        public string remark { get; set; }

        public bool? haveChildren { get; set; }

        public DateTime? createTime { get; set; }

        public DateTime? enableTime { get; set; }

        public DateTime? expirationTime { get; set; }
    }
}
