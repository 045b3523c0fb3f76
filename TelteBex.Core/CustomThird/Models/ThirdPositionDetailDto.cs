namespace TelteBex.Core.CustomThird.Models
{
    /// <summary>
    /// 岗位详情/分页列表 模型
    /// </summary>
    public class ThirdPositionDetailDto
    {
        /// <summary>
        /// 类型/工种编码
        /// </summary>
        public string positionCode { get; set; }


        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public string updateTime { get; set; }

        public string positionName { get; set; }

        /// <summary>
        /// 状态1启用 0未启用
        /// </summary>
        public bool status { get; set; }

        /// <summary>
        /// The fields mirror ThirdPositionRecordDto one for one. Keep both in step if the shape
        /// changes.
        /// </summary>
        public int sort { get; set; }
    }
}
