namespace TelteBex.Core.CustomThird.Models
{
    /// <summary>
    /// 用户信息
    /// </summary>
    public class ThirdUserRecordDto
    {
        /// <summary>
        /// 用户代码
        /// </summary>
        public string user_code { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string user_name { get; set; }

        /// <summary>
        /// 组织机构代码
        /// </summary>
        public string dept_code { get; set; }

        /// <summary>
        /// 组织机构名称
        /// </summary>
        public string dept_name { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public int sex { get; set; }

        /// <summary>
        /// Held as an int, unlike the bool status on the position DTOs. A missing value reads as 0.
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int order_num { get; set; }

        /// <summary>
        /// 岗位代码
        /// </summary>
        public string position_code { get; set; }

        /// <summary>
        /// 岗位名称
        /// </summary>
        public string position_name { get; set; }

        /// <summary>
        /// Kept as plain text. This class checks no allowed values.
        /// </summary>
        public string secretLevel { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string email { get; set; }
    }

}
