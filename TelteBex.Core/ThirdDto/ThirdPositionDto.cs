/*
 * Position record read from JSON keys code, parentcode, name and remark; unlike ThirdDepartmentDto
 * its properties are not virtual.
 */
using Newtonsoft.Json;

namespace TelteBex.Core.ThirdDto
{
    public class ThirdPositionDto
    {
        /// <summary>
        /// 组织编码
        /// </summary>
        [JsonProperty("code")]
        public string PositionCode { get; set; }

        /// <summary>
        /// 挂载父级编码
        /// </summary>
        [JsonProperty("parentcode")]
        public string PositionParentCode { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [JsonProperty("name")]
        public string PositionName { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [JsonProperty("remark")]
        public string PositionRemark { get; set; }
    }
}
