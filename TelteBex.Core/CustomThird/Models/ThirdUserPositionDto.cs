namespace TelteBex.Core.CustomThird.Models
{
    /// <summary>
    /// 用户岗位
    /// </summary>
    public class ThirdUserPositionDto
    {
        /// <summary>
        /// 岗位代码
        /// </summary>
        public string positionCode { get; set; }

        /// <summary>
        /// 岗位名称
        /// </summary>
        public string positionName { get; set; }
    }
}
