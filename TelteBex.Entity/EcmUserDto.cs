using System;
using SqlSugar;

namespace TelteBex.Entity
{
    /// <summary>
    /// ECM 用户
    /// </summary>
    public class EcmUserDto
    {
        public string UserId { get; set; }

        public string UserAccount { get; set; }

        public string UserCode { get; set; }

        public string UserName { get; set; }

        public string UserEmail { get; set; }

        public string UserMobile { get; set; }

        public string UserTelephone { get; set; }

        public string UserFax { get; set; }

        public string UserRemark { get; set; }

        public string UserThirdPartId { get; set; }

        /// <summary>
        /// 主部门ID
        /// </summary>
        public string UserMaindid { get; set; }

        /// <summary>
        /// 主职位ID
        /// </summary>
        public string UserMainpid { get; set; }

        public string DepartmentTicket { get; set; }

        public string PositionTicket { get; set; }

        public string SecretTicket { get; set; }

        public int UserGender { get; set; }

        public int UserOrigin { get; set; }

        public int UserSort { get; set; }

        public int SecLevel { get; set; }

        public int UserSigned { get; set; }

        public int UserMaxFolderSzie { get; set; }

        public DateTime? UserBirthday { get; set; }

        public UserStatus UserStatus { get; set; }
    }

    /// <summary>
    /// ECM 用户表 org_user
    /// </summary>
    [SugarTable("org_user")]
    public class EcmUser : EcmUserDto
    {
    }
}
