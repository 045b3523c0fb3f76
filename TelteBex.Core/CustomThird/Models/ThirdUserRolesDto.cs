namespace TelteBex.Core.CustomThird.Models
{
    /// <summary>
    /// 用户角色
    /// </summary>
    public class ThirdUserRolesDto
    {
        /// <summary>
        /// 角色名称
        /// </summary>
        public string roleName { get; set; }

        /// <summary>
        /// 角色
        /// </summary>
        public string roleCode { get; set; }
    }
}
