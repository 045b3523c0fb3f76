using SqlSugar;

namespace TelteBex.Entity
{
    /// <summary>
    /// ECM 部门（org_department）
    /// </summary>
    public class EcmDepartmentDto
    {
        public string ID { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string ParentId { get; set; }

        public string Remark { get; set; }

        public string ThirdPartId { get; set; }

        public string MasterPositionId { get; set; }

        public string DepartmentTicket { get; set; }

        public int IdentityId { get; set; }

        public int Sort { get; set; }
    }

    /// <summary>
    /// ECM 职位（org_position）
    /// </summary>
    public class EcmPositionDto
    {
        public string ID { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string ParentId { get; set; }

        public string DeptId { get; set; }

        public string Remark { get; set; }

        public string ThirdPartId { get; set; }

        public string PositionTicket { get; set; }

        public int IdentityId { get; set; }

        public int Sort { get; set; }

        public int PositionType { get; set; }
    }

    /// <summary>
    /// ECM 用户组
    /// </summary>
    public class EcmUserGroupDto
    {
        public string Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string Remark { get; set; }

        public int Sort { get; set; }
    }

    /// <summary>
    /// ECM 用户组表 org_group
    /// </summary>
    [SugarTable("org_group")]
    public class EcmGroup
    {
        public string ID { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string Remark { get; set; }

        public int Sort { get; set; }
    }

    /// <summary>
    /// ECM 用户组成员表 org_groupmember
    /// </summary>
    [SugarTable("org_groupmember")]
    public class EcmGroupMember
    {
        public string MemberId { get; set; }

        public string GroupId { get; set; }
    }

    /// <summary>
    /// ECM 用户职位表 org_userposition
    /// </summary>
    [SugarTable("org_userposition")]
    public class EcmUserPosition
    {
        public string UserId { get; set; }

        public string PositionId { get; set; }

        public bool Main { get; set; }
    }
}

namespace TelteBex.Entity.EcmDto
{
    /// <summary>
    /// ECM 密级（dms_securitylevel）
    /// </summary>
    public class DmsSecuritylevelDto
    {
        public int SecurityLevelId { get; set; }

        public string SecurityLevelName { get; set; }

        public int SecurityLevelDegree { get; set; }

        /// <summary>
        /// 0 用户密级，1 文件密级
        /// </summary>
        public int SecurityLevelType { get; set; }
    }
}
