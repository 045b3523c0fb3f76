// Stand-in for Seeyon OA's REST API (/seeyon/rest/*): token by app id and secret, units (top departments of the org file),
// sub-units (their children), departments under a sub-unit and members of a department (these two paged by pageNo and pageSize).
using System;
using System.Collections.Concurrent;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandIns
{
    public static class Seeyon
    {
        private static readonly ConcurrentDictionary<string, bool> Tokens = new ConcurrentDictionary<string, bool>();

        public static void Map(WebApplication app)
        {
            app.MapGet("/seeyon/rest/token/{appId}/{secret}", (string appId, string secret) =>
            {
                if (!ThirdOrg.Load().Allows(appId, secret))
                {
                    return Results.Text("用户名或密码错误", statusCode: 401);
                }

                var token = Guid.NewGuid().ToString();
                Tokens[token] = true;
                return Results.Text(token);
            });

            app.MapGet("/seeyon/rest/orgAccounts", (string token) => Authorized(token, org => org.Children("0").Select((d, i) => Unit(d, i))));

            app.MapGet("/seeyon/rest/orgAccounts/{id}", (string id, string token) => Authorized(token, org => org.Children(id).Select((d, i) => Unit(d, i))));

            app.MapGet("/seeyon/rest/orgDepartments/all/{id}", (string id, string token, int pageNo, int pageSize) => Authorized(token, org =>
                org.Descendants(id).Select((d, i) => Unit(d, i)).Skip((pageNo - 1) * pageSize).Take(pageSize)));

            app.MapGet("/seeyon/rest/orgMembers/all/{deptId}", (string deptId, string token, int pageNo, int pageSize) => Authorized(token, org =>
                org.Users.Where(u => u.Departments.Contains(deptId)).Select(u => new { loginName = u.Account, orgDepartmentId = u.Departments.First(), isValid = u.Active })
                    .Skip((pageNo - 1) * pageSize).Take(pageSize)));
        }

        private static object Unit(ThirdDept dept, int index) => new
        {
            id = dept.Id,
            name = dept.Name,
            fullName = dept.Name,
            sortId = index + 1,
            status = 1,
            superior = dept.ParentId == "0" ? "" : dept.ParentId
        };

        private static IResult Authorized(string token, Func<ThirdOrg, object> answer)
        {
            return token != null && Tokens.ContainsKey(token) ? Results.Json(answer(ThirdOrg.Load())) : Results.Text("token无效", statusCode: 401);
        }
    }
}
