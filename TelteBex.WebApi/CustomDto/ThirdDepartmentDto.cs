/*
 * Holds one department record: name, code, parent, path, times, sort order, status and lock
 * marker.
 */
namespace TelteBex.WebApi.CustomDto
{
    public class ThirdDepartmentDto
    {
        public string departmentName { get; set; }
        public string parent { get; set; }
        public string path { get; set; }
        public string parentCode { get; set; }
        /// <summary>
        /// createTime and updateTime stay strings, so no date parsing or format check happens in
        /// this class.
        /// </summary>
        public string createTime { get; set; }
        public string departmentCode { get; set; }
        public string memo { get; set; }
        public string updateTime { get; set; }
        public int sort { get; set; }
        /// <summary>
        /// status is a plain bool and reads false when unset.
        /// </summary>
        public bool status { get; set; }

        /// <summary>
        /// 部门编码、第三方唯一标识（ECM 部门的 rud）、锁定标记（非空为锁定）
        /// </summary>
        public string code { get; set; }

        public string thr_unique { get; set; }

        public string accLocked { get; set; }
    }
}
