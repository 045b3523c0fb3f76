namespace TelteBex.Core.CustomThird.Models
{
    /// <summary>
    /// Single department record. Unlike CustomThirdDepartmentListDto, sort here is an int and
    /// status is included. Both times stay as strings, so any parsing is left to the caller.
    /// </summary>
    public class CustomThirdDepartmentDto
    {
        /// <summary>
        /// 部门代码
        /// </summary>
        public string departmentCode { get; set; }

        /// <summary>
        /// 部门名称
        /// </summary>
        public string departmentName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public string updateTime { get; set; }

        /// <summary>
        /// 父级代码
        /// </summary>
        public string parentCode { get; set; }

        /// <summary>
        /// 路径
        /// </summary>
        public string path { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 简写
        /// </summary>
        public string shortName { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int sort { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }
    }
}
