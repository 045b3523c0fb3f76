// Stand-in for DingTalk's open API (https://oapi.dingtalk.com): token, auth scope, sub-departments, department,
// department members and user details, all from the org file (ThirdOrg).
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandIns
{
    public static class DingTalk
    {
        private static readonly ConcurrentDictionary<string, bool> Tokens = new ConcurrentDictionary<string, bool>();

        public static void Map(WebApplication app)
        {
            var ding = app.MapGroup("").RequireHost("oapi.dingtalk.com");
            ding.MapGet("/gettoken", (string appkey, string appsecret) =>
            {
                if (!ThirdOrg.Load().Allows(appkey, appsecret))
                {
                    return Results.Json(new { errcode = 40089, errmsg = "不合法的corpid或corpsecret" });
                }

                var token = Guid.NewGuid().ToString("N");
                Tokens[token] = true;
                return Results.Json(new { errcode = 0, errmsg = "ok", access_token = token, expires_in = 7200 });
            });

            ding.MapGet("/auth/scopes", (string access_token) => Authorized(access_token, org => new
            {
                errcode = 0,
                errmsg = "ok",
                auth_org_scopes = new { authed_dept = org.Children("0").Select(d => d.Id), authed_user = Array.Empty<string>() }
            }));

            ding.MapPost("/topapi/v2/department/listsubid", (string access_token, JsonElement body) => Authorized(access_token, org => new
            {
                errcode = 0,
                errmsg = "ok",
                result = new { dept_id_list = org.Children(Text(body, "dept_id")).Select(d => int.Parse(d.Id)) }
            }));

            ding.MapPost("/topapi/v2/department/get", (string access_token, JsonElement body) => Authorized(access_token, org =>
            {
                var dept = org.Departments.FirstOrDefault(d => d.Id == Text(body, "dept_id"));
                return dept == null ? new { errcode = 60003, errmsg = "部门不存在" }
                    : (object)new { errcode = 0, errmsg = "ok", result = new { dept_id = int.Parse(dept.Id), name = dept.Name, parent_id = int.Parse(dept.ParentId) } };
            }));

            ding.MapPost("/topapi/user/listid", (string access_token, JsonElement body) => Authorized(access_token, org => new
            {
                errcode = 0,
                errmsg = "ok",
                result = new { userid_list = org.Users.Where(u => u.Departments.Contains(Text(body, "dept_id"))).Select(u => u.Id) }
            }));

            ding.MapPost("/topapi/v2/user/get", (string access_token, JsonElement body) => Authorized(access_token, org =>
            {
                var user = org.Users.FirstOrDefault(u => u.Id == Text(body, "userid"));
                return user == null ? new { errcode = 60121, errmsg = "找不到该用户" } : (object)new
                {
                    errcode = 0,
                    errmsg = "ok",
                    result = new { userid = user.Id, name = user.Name, mobile = user.Mobile, email = user.Email, active = user.Active, dept_id_list = user.Departments.Select(int.Parse) }
                };
            }));
        }

        private static string Text(JsonElement body, string name) => Ecm.Text(body, name);

        private static IResult Authorized(string token, Func<ThirdOrg, object> answer)
        {
            return token != null && Tokens.ContainsKey(token) ? Results.Json(answer(ThirdOrg.Load())) : Results.Json(new { errcode = 88, errmsg = "不合法的access_token" });
        }
    }
}
