/*
 * One page of a paged position listing: current page, page count, page size, total and that page's
 * records.
 */
using System.Collections.Generic;

namespace TelteBex.Core.CustomThird.Models
{
    /// <summary>
    /// 返回列表 模型
    /// </summary>
    public class ThirdPositionListDto
    {
        public int current { get; set; }

        public int pages { get; set; }

        public List<ThirdPositionRecordDto> records { get; set; }

        /// <summary>
        /// The position pager compares size with records.Count to decide whether another page
        /// follows.
        /// </summary>
        public int size { get; set; }

        public int total { get; set; }
    }

    /// <summary>
    /// One position entry in a page, copied field by field into ThirdPositionDetailDto.
    /// </summary>
    public class ThirdPositionRecordDto
    {
        /// <summary>
        /// 类型/工种编码
        /// </summary>
        public string positionCode { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public string updateTime { get; set; }

        public string positionName { get; set; }

        public bool status { get; set; }

        public int sort { get; set; }
    }
}
