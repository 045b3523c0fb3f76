/*
 * Holds one user's full profile: identifiers, account, contact details, main position and
 * department, status, role and password-change data.
 */
using System;

namespace TelteBex.WebApi.CustomDto
{
    public class TeamUserInfoDto
    {
        public string id { get; set; }
        /// <summary>
        /// identityId, mainPositionIdentityId, mainDepartmentIdentityId and topPersonalFolderId are
        /// int next to string ids, so an unset value reads as 0 rather than null.
        /// </summary>
        public int identityId { get; set; }
        public string code { get; set; }
        public string thirdPartId { get; set; }
        public string account { get; set; }
        public string password { get; set; }
        public string email { get; set; }
        public string name { get; set; }
        public string mainPositionId { get; set; }
        public int mainPositionIdentityId { get; set; }
        public string mainPositionName { get; set; }
        /// <summary>
        /// gender, role, status and passwordWrongCount are int as well and read 0 when unset.
        /// </summary>
        public int gender { get; set; }
        public int role { get; set; }
        /// <summary>
        /// Every date, and the flags signed and isAuthority, is nullable, so null marks a missing
        /// value.
        /// </summary>
        public DateTime? birthday { get; set; }
        public string telephone { get; set; }
        public string mobile { get; set; }
        public int status { get; set; }
        public string fax { get; set; }
        public DateTime? enableTime { get; set; }
        public DateTime? expirationDate { get; set; }
        public DateTime? passwordLastChangeTime { get; set; }
        public string creatorId { get; set; }
        public DateTime? createTime { get; set; }
        public DateTime? lastChangeTime { get; set; }
        public bool? signed { get; set; }
        public int passwordWrongCount { get; set; }
        public string remark { get; set; }
        public string mainDepartmentId { get; set; }
        public int mainDepartmentIdentityId { get; set; }
        public string mainDepartmentName { get; set; }
        public int topPersonalFolderId { get; set; }
        public bool? isAuthority { get; set; }
    }
}
