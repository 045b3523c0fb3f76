namespace TelteBex.Core.CustomThird.Models
{
    /// <summary>
    /// 用户组织机构信息
    /// </summary>
    public class ThirdUserDepartmentDto
    {
        /// <summary>
        /// 部门名称
        /// </summary>
        public string departmentName { get; set; }


        /// <summary>
        /// 部门代码
        /// </summary>
        public string departmentCode { get; set; }

        /// <summary>
        /// 是否是默认部门
        /// </summary>
        public bool main { get; set; }


        /// <summary>
        /// 部门顺序
        /// </summary>
        public int? userSort { get; set; }
    }
}
