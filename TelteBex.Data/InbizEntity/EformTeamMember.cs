using System;
using SqlSugar;

namespace TelteBex.Data.InbizEntity
{
    /// <summary>
    /// 团队成员（eform 表 eform_zc_ecm_teammember）
    /// </summary>
    [SugarTable("eform_zc_ecm_teammember")]
    public class EformTeamMember
    {
        public string Id { get; set; }

        public DateTime? CreateTime { get; set; }

        [SugarColumn(ColumnName = "modifiedTime")]
        public DateTime? UpdateTime { get; set; }

        public string CreateId { get; set; }

        public string UpdateId { get; set; }

        public string IncidentId { get; set; }

        public string TeamId { get; set; }

        public string BatchNo { get; set; }

        public string UserId { get; set; }

        public string UserAccount { get; set; }

        public string UserStr { get; set; }

        public string UserDept { get; set; }

        public string UserDeptId { get; set; }

        public string UserRole { get; set; }

        public string UserRoleStr { get; set; }

        public string UserType { get; set; }

        public string UserStatus { get; set; }

        public string UserStatusStr { get; set; }

        public string DocutmentPower { get; set; }

        public string DocumentPowerStr { get; set; }

        public string IsTakeEffect { get; set; }

        public string SelectUser { get; set; }
    }

    /// <summary>
    /// ECM 团队
    /// </summary>
    public class Team
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public string Category { get; set; }

        public string Context { get; set; }

        public string ThirdTag { get; set; }
    }

    /// <summary>
    /// 第三方用户与 ECM 数据的关联（third_users_ref）
    /// </summary>
    [SugarTable("third_users_ref")]
    public class ThirdUsersRef
    {
        public string ThirdUid { get; set; }

        public string Dataid { get; set; }

        public string Username { get; set; }
    }
}
