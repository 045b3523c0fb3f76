using SqlSugar;

namespace TelteBex.Data.ThirdEntity
{
    /// <summary>
    /// 第三方库的组织 t_km_organ_info
    /// </summary>
    [SugarTable("t_km_organ_info")]
    public class ThirdDepartment
    {
        [SugarColumn(ColumnName = "organ_code")]
        public string Code { get; set; }

        [SugarColumn(ColumnName = "organ_name")]
        public string Name { get; set; }

        [SugarColumn(ColumnName = "organ_parent_code")]
        public string ParentId { get; set; }
    }

    /// <summary>
    /// 第三方库的岗位 t_km_post_info（ParentId 为所在组织编码）
    /// </summary>
    [SugarTable("t_km_post_info")]
    public class ThirdPosition
    {
        [SugarColumn(ColumnName = "post_code")]
        public string Code { get; set; }

        [SugarColumn(ColumnName = "post_name")]
        public string Name { get; set; }

        [SugarColumn(ColumnName = "post_organ_code")]
        public string ParentId { get; set; }
    }

    /// <summary>
    /// 第三方库的角色 t_km_user_role
    /// </summary>
    [SugarTable("t_km_user_role")]
    public class ThirdUserGroup
    {
        [SugarColumn(ColumnName = "role_code")]
        public string Code { get; set; }

        [SugarColumn(ColumnName = "role_name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// 第三方库的用户 t_km_user_info（Group 为角色名，以 | 分隔）
    /// </summary>
    [SugarTable("t_km_user_info")]
    public class ThirdUser
    {
        [SugarColumn(ColumnName = "user_code")]
        public string Code { get; set; }

        [SugarColumn(ColumnName = "user_account")]
        public string Account { get; set; }

        [SugarColumn(ColumnName = "user_name")]
        public string Name { get; set; }

        [SugarColumn(ColumnName = "user_third_id")]
        public string ThirdId { get; set; }

        [SugarColumn(ColumnName = "user_email")]
        public string Email { get; set; }

        [SugarColumn(ColumnName = "user_mobile")]
        public string Mobile { get; set; }

        [SugarColumn(ColumnName = "user_gender")]
        public string Gender { get; set; }

        [SugarColumn(ColumnName = "user_is_partjob")]
        public string IsPartjob { get; set; }

        [SugarColumn(ColumnName = "user_status")]
        public string Status { get; set; }

        [SugarColumn(ColumnName = "user_organ_code")]
        public string DeptId { get; set; }

        [SugarColumn(ColumnName = "user_role")]
        public string Group { get; set; }
    }
}
