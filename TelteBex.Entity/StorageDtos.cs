using System;

namespace TelteBex.Entity
{
    /// <summary>
    /// 第三方部门
    /// </summary>
    public class StorageDepartmentDto
    {
        public string ID { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string ParentId { get; set; }

        public string Remark { get; set; }

        public string ThirdPartId { get; set; }

        public string DepartmentTicket { get; set; }

        public int Sort { get; set; }

        public DateTime CreateTime { get; set; }

        public bool? IsDelete { get; set; }
    }

    /// <summary>
    /// 第三方职位
    /// </summary>
    public class StoragePositionDto
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public string ParentId { get; set; }

        public string Remark { get; set; }

        public string ThirdPartId { get; set; }

        public int Sort { get; set; }

        public bool? IsDelete { get; set; }
    }

    /// <summary>
    /// 第三方用户
    /// </summary>
    public class StorageUserDto
    {
        public string UserCode { get; set; }

        public string UserAccount { get; set; }

        public string UserName { get; set; }

        public string UserEmail { get; set; }

        public string UserMobile { get; set; }

        public string UserTelephone { get; set; }

        public string UserFax { get; set; }

        public string UserRemark { get; set; }

        public string UserThirdPartId { get; set; }

        public string DepartmentCode { get; set; }

        public string PositionCode { get; set; }

        public string UserSecLevel { get; set; }

        public int UserGender { get; set; }

        public int UserSort { get; set; }

        public UserStatus UserStatus { get; set; }
    }

    /// <summary>
    /// 第三方用户与部门或职位（OrgCode）的关系
    /// </summary>
    public class StorageUserPositionDto
    {
        public string OrgCode { get; set; }

        public string UserCode { get; set; }

        public bool IsMain { get; set; }
    }

    /// <summary>
    /// 第三方用户组
    /// </summary>
    public class StorageGroup
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public string Remark { get; set; }
    }

    /// <summary>
    /// 第三方用户组成员（GroupId 为用户组编码，MemberCode 为用户编码）
    /// </summary>
    public class StorageGroupMember
    {
        public string GroupId { get; set; }

        public string MemberCode { get; set; }
    }
}
