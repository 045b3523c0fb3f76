/*
 * Describes a user account. Every date and time in it (birthday, expirationDate, enableTime,
 * createTime and lastLoginTime) is kept as a string, so nothing here parses or checks a format.
 * gender and status are ints, each paired with a display string, genderName and statusName.
 * identityId and sort are plain ints that read 0 when absent.
 */
namespace TelteBex.WebApi.CustomDto
{
    public class LockUserEcmDto
    {
        public string account { get; set; }

        public string birthday { get; set; }

        public string code { get; set; }

        public string email { get; set; }

        public string expirationDate { get; set; }

        public string enableTime { get; set; }

        public string createTime { get; set; }

        public string fax { get; set; }

        public int gender { get; set; }

        public string genderName { get; set; }

        /// <summary>
        /// groupNames is one string, not a list, so several group names arrive combined in a single
        /// value.
        /// </summary>
        public string groupNames { get; set; }

        public string id { get; set; }

        public int identityId { get; set; }

        public string lastLoginIp { get; set; }

        public string lastLoginTime { get; set; }

        public string mainPositionId { get; set; }

        public string mainPositionName { get; set; }

        public string mainDepartmentName { get; set; }

        public string mobile { get; set; }

        public string name { get; set; }

        public string remark { get; set; }

        public int sort { get; set; }

        public int status { get; set; }

        public string statusName { get; set; }

        public string telephone { get; set; }
    }
}
