/*
 * Describes a user account: identity and codes, account and password, contact data, and main
 * position and department with their identity ids. It also covers gender, role and status,
 * validity and password-change times, and flags. Times are strings, and when a key is absent the
 * ints read 0 and the bools read false.
 */
namespace TelteBex.WebApi.EcmRecover
{
    public class UserInfoDto
    {
        public string id { get; set; }

        public int identityId { get; set; }

        public string code { get; set; }

        public string thirdPartId { get; set; }

        public string account { get; set; }

        /// <summary>
        /// password is an ordinary string property, so serializing this object writes it out along
        /// with the other fields.
        /// </summary>
        public string password { get; set; }

        public string email { get; set; }

        public string name { get; set; }

        public string mainPositionId { get; set; }

        public int mainPositionIdentityId { get; set; }

        public string mainPositionName { get; set; }

        public int gender { get; set; }

        public int role { get; set; }

        public string birthday { get; set; }

        public string telephone { get; set; }

        public string mobile { get; set; }

        public int status { get; set; }

        public string fax { get; set; }

        public string enableTime { get; set; }

        public string expirationDate { get; set; }

        public string passwordLastChangeTime { get; set; }

        public string creatorId { get; set; }

        public string createTime { get; set; }

        public string lastChangeTime { get; set; }

        public bool signed { get; set; }

        public int passwordWrongCount { get; set; }

        public string remark { get; set; }

        public string mainDepartmentId { get; set; }

        public int mainDepartmentIdentityId { get; set; }

        public string mainDepartmentName { get; set; }

        public int topPersonalFolderId { get; set; }

        public bool isAuthority { get; set; }
    }
}
