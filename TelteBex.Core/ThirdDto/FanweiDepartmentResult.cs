/*
 * Maps paged department listings from the Fanwei OA system. FanweiDepartmentResult carries code
 * and msg around one page, FanweiDeparmentData holds the same page without them, and both bind the
 * JSON key dataList to DataList. Every OADepartment field is a string, ids, flags and order
 * included, so callers parse them as needed.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TelteBex.Core.ThirdDto
{
    /// <summary>
    /// Page size and current page pair, named in lowercase unlike pageSize and page in the result
    /// types.
    /// </summary>
    public class pageInfo
    {
        public int pagesize { get; set; }
        public int curpage { get; set; }
    }

    public class FanweiDepartmentResult
    {
        public string code { get; set; }
        public int totalSize { get; set; }
        [JsonProperty("dataList")]
        public List<OADepartment> DataList { get; set; }
        public int pageSize { get; set; }
        public int page { get; set; }
        public string msg { get; set; }
    }

    public class FanweiDeparmentData
    {
        public int totalSize { get; set; }
        [JsonProperty("dataList")]
        public List<OADepartment> DataList { get; set; }
        public int pageSize { get; set; }
        public int page { get; set; }
    
    }
    public class OADepartment
    {
        public string id { get; set; }
        public string supdepid { get; set; }
        public string departmentmark { get; set; }
        public string departmentname { get; set; }
        public string canceled { get; set; }
        public string created { get; set; }
        public string departmentcode { get; set; }
        public string modified { get; set; }
        public string subcompanyid1 { get; set; }
        public string showorder { get; set; }
    }
}
