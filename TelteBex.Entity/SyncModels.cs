using SqlSugar;

namespace TelteBex.Entity
{
    /// <summary>
    /// ECM 组织同步中间表：部门 org_syncdepartment
    /// </summary>
    [SugarTable("org_syncdepartment")]
    public class SyncDepartmentModel
    {
        public string DeptCode { get; set; }

        public string DeptName { get; set; }

        public string DeptParentCode { get; set; }

        public int SyncType { get; set; }

        public string Versions { get; set; }
    }

    /// <summary>
    /// 中间表：职位 org_syncposition
    /// </summary>
    [SugarTable("org_syncposition")]
    public class SyncPositionModel
    {
        public string PositionCode { get; set; }

        public string PositionName { get; set; }

        public string PositionParentCode { get; set; }

        public string PositionRemark { get; set; }

        public int Type { get; set; }

        public string Versions { get; set; }
    }

    /// <summary>
    /// 中间表：用户组 org_syncusergroup
    /// </summary>
    [SugarTable("org_syncusergroup")]
    public class SyncUserGroupModel
    {
        public string GroupGroupid { get; set; }

        public string GroupGroupname { get; set; }

        public int Type { get; set; }

        public string Versions { get; set; }
    }

    /// <summary>
    /// 中间表：用户 org_syncuser
    /// </summary>
    [SugarTable("org_syncuser")]
    public class SyncUserModel
    {
        public string UserAccount { get; set; }

        public string UserCode { get; set; }

        public string UserDeptcode { get; set; }

        public string UserEmail { get; set; }

        public string UserGender { get; set; }

        public string UserGroups { get; set; }

        public string UserMobile { get; set; }

        public string UserName { get; set; }

        public string UserRemark { get; set; }

        public string UserTelphone { get; set; }

        public string UserStatus { get; set; }

        public int Type { get; set; }

        public string Versions { get; set; }
    }

    /// <summary>
    /// 中间表：用户职位 org_syncuserposition
    /// </summary>
    [SugarTable("org_syncuserposition")]
    public class SyncUserPositionModel
    {
        public string UpUpid { get; set; }

        public string UpUserid { get; set; }

        public string UpPositionid { get; set; }

        public string UpIsmain { get; set; }

        public int Type { get; set; }

        public string Versions { get; set; }
    }
}
