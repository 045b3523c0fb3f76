// The org tree the third-party stand-ins serve: a JSON file given with --org, read again on every request.
// { "appKey": "...", "appSecret": "...",
//   "departments": [ { "id": "1", "name": "集团", "parentId": "0" } ],               top departments have parentId "0"
//   "users": [ { "id": "ZhangSan", "account": "zhangsan", "name": "张三", "mobile": "", "email": "", "gender": 1,
//                "active": true, "departments": [ "2", "3" ], "posts": [ "p1" ] } ],        the first department is the main one
//   "posts": [ { "id": "p1", "name": "架构师", "departmentId": "2" } ] }
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace StandIns
{
    public class ThirdOrg
    {
        public string AppKey { get; set; }

        public string AppSecret { get; set; }

        public List<ThirdDept> Departments { get; set; } = new List<ThirdDept>();

        public List<ThirdPerson> Users { get; set; } = new List<ThirdPerson>();

        public List<ThirdPost> Posts { get; set; } = new List<ThirdPost>();

        public static string File { get; set; }

        public static ThirdOrg Load()
        {
            return File == null || !System.IO.File.Exists(File) ? new ThirdOrg()
                : JsonSerializer.Deserialize<ThirdOrg>(System.IO.File.ReadAllText(File), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        }

        public bool Allows(string key, string secret) => AppKey != null && AppKey == key && AppSecret == secret;

        public IEnumerable<ThirdDept> Children(string parentId) => Departments.Where(d => d.ParentId == parentId);

        /// <summary>
        /// 部门及其所有下级部门
        /// </summary>
        public IEnumerable<ThirdDept> Descendants(string parentId) => Children(parentId).SelectMany(d => new[] { d }.Concat(Descendants(d.Id)));
    }

    public class ThirdDept
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string ParentId { get; set; }
    }

    public class ThirdPerson
    {
        public string Id { get; set; }

        public string Account { get; set; }

        public string Name { get; set; }

        public string Mobile { get; set; }

        public string Email { get; set; }

        public int Gender { get; set; }

        public bool Active { get; set; } = true;

        public List<string> Departments { get; set; } = new List<string>();

        public List<string> Posts { get; set; } = new List<string>();
    }

    public class ThirdPost
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string DepartmentId { get; set; }
    }
}
