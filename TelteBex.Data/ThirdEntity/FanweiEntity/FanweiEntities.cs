using SqlSugar;

namespace TelteBex.Data.ThirdEntity.FanweiEntity
{
    /// <summary>
    /// 泛微分部 HrmSubCompany
    /// </summary>
    [SugarTable("HrmSubCompany")]
    public class FanweiCompanyMent
    {
        [SugarColumn(ColumnName = "id")]
        public int Code { get; set; }

        [SugarColumn(ColumnName = "subcompanyname")]
        public string Name { get; set; }

        [SugarColumn(ColumnName = "supsubcomid")]
        public int ParentId { get; set; }
    }

    /// <summary>
    /// 泛微部门 HrmDepartment
    /// </summary>
    [SugarTable("HrmDepartment")]
    public class FanweiDepartMent
    {
        [SugarColumn(ColumnName = "id")]
        public int Code { get; set; }

        [SugarColumn(ColumnName = "departmentname")]
        public string Name { get; set; }

        [SugarColumn(ColumnName = "supdepid")]
        public int? ParentDeptId { get; set; }

        [SugarColumn(ColumnName = "subcompanyid1")]
        public int ParentCompanyId { get; set; }
    }

    /// <summary>
    /// 泛微人员 HrmResource
    /// </summary>
    [SugarTable("HrmResource")]
    public class FanweiUser
    {
        [SugarColumn(ColumnName = "id")]
        public string Code { get; set; }

        [SugarColumn(ColumnName = "loginid")]
        public string Account { get; set; }

        [SugarColumn(ColumnName = "lastname")]
        public string Name { get; set; }

        [SugarColumn(ColumnName = "mobile")]
        public string Mobile { get; set; }

        [SugarColumn(ColumnName = "telephone")]
        public string Telephone { get; set; }

        [SugarColumn(ColumnName = "email")]
        public string Email { get; set; }

        [SugarColumn(ColumnName = "sex")]
        public string Gender { get; set; }

        /// <summary>
        /// 0试用,1正式,2临时,3试用延期正式,4解聘,5离职,6退休,7开除
        /// </summary>
        [SugarColumn(ColumnName = "status")]
        public int Status { get; set; }

        [SugarColumn(ColumnName = "departmentid")]
        public int DeptId { get; set; }

        [SugarColumn(ColumnName = "jobcall")]
        public string GroupId { get; set; }
    }

    /// <summary>
    /// 泛微职称 HrmJobCall（同步为用户组）
    /// </summary>
    [SugarTable("HrmJobCall")]
    public class FanweiUserGroup
    {
        [SugarColumn(ColumnName = "id")]
        public int Code { get; set; }

        [SugarColumn(ColumnName = "name")]
        public string Name { get; set; }

        [SugarColumn(ColumnName = "description")]
        public string Remark { get; set; }
    }
}
