/*
 * Department record read from JSON keys code, parentcode, name, description and sort; each
 * property is virtual so a derived class can override it, and Sort stays 0 when sort is absent.
 */
using Newtonsoft.Json;

namespace TelteBex.Core.ThirdDto
{
    public class ThirdDepartmentDto
    {
        #region 属性
        /// <summary>
        /// 组织编码
        /// </summary>
        [JsonProperty("code")]
        public virtual string DeptCode { get; set; }

        /// <summary>
        /// 挂载父级编码
        /// </summary>
        [JsonProperty("parentcode")]
        public virtual string DeptParentCode { get; set; }

        /// <summary>
        /// 组织名称
        /// </summary>
        [JsonProperty("name")]
        public virtual string DeptName { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [JsonProperty("description")]
        public virtual string DeptRemark { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        [JsonProperty("sort")]
        public virtual int Sort { get; set; }
        #endregion
    }
}
