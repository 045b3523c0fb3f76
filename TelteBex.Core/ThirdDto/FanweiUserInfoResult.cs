/*
 * Maps paged Fanwei OA user listings: FanweiUserInfoResult adds code and msg to one page,
 * FanweiUserData holds the page alone, and both carry FanweiOAUser rows bound by matching property
 * names. Users point to their department through departmentid, a string like the id of
 * OADepartment.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TelteBex.Core.ThirdDto
{
    /// <summary>
    /// 泛微用户信息返回模型
    /// </summary>
    public class FanweiUserInfoResult
    {
        public string code { get; set; }
        public int totalSize { get; set; }
        public List<FanweiOAUser> dataList { get; set; }
        public int pageSize { get; set; }
        public int page { get; set; }
        public string msg { get; set; }
    }
    public class FanweiUserData
    {
        public int totalSize { get; set; }
        public List<FanweiOAUser> dataList { get; set; }
        public int pageSize { get; set; }
        public int page { get; set; }
    }
    public class FanweiOAUser
    {
        public string id { get; set; }
        public string loginid { get; set; }
        public string lastname { get; set; }
        public string telephone { get; set; }
        public string mobile { get; set; }
        public string email { get; set; }
        public string sex { get; set; }
        /// <summary>
        /// Status is the only numeric user field; the rest, the creation date included, stay
        /// strings.
        /// </summary>
        public int status { get; set; }
        public string departmentid { get; set; }
        public string createdate { get; set; }
        public string language { get; set; }
    }
}
