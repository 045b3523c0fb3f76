// Stand-in for WeChat Work's API (https://qyapi.weixin.qq.com): token, department list and the users of a department
// (with fetch_child, those of its sub-departments too), from the org file (ThirdOrg).
using System;
using System.Collections.Concurrent;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandIns
{
    public static class WeChatWork
    {
        private static readonly ConcurrentDictionary<string, bool> Tokens = new ConcurrentDictionary<string, bool>();

        public static void Map(WebApplication app)
        {
            var wx = app.MapGroup("/cgi-bin").RequireHost("qyapi.weixin.qq.com");
            wx.MapGet("/gettoken", (string corpid, string corpsecret) =>
            {
                if (!ThirdOrg.Load().Allows(corpid, corpsecret))
                {
                    return Results.Json(new { errcode = 40001, errmsg = "invalid credential" });
                }

                var token = Guid.NewGuid().ToString("N");
                Tokens[token] = true;
                return Results.Json(new { errcode = 0, errmsg = "ok", access_token = token, expires_in = 7200 });
            });

            wx.MapGet("/department/list", (string access_token) => Authorized(access_token, org => new
            {
                errcode = 0,
                errmsg = "ok",
                department = org.Departments.Select((d, i) => new { id = int.Parse(d.Id), name = d.Name, parentid = int.Parse(d.ParentId), order = i })
            }));

            wx.MapGet("/user/list", (string access_token, string department_id, int fetch_child) => Authorized(access_token, org =>
            {
                var departments = new[] { department_id }.Concat(fetch_child == 1 ? org.Descendants(department_id).Select(d => d.Id) : Enumerable.Empty<string>()).ToList();
                return new
                {
                    errcode = 0,
                    errmsg = "ok",
                    userlist = org.Users.Where(u => u.Departments.Intersect(departments).Any()).Select(u => new
                    {
                        userid = u.Id,
                        name = u.Name,
                        mobile = u.Mobile,
                        email = u.Email,
                        gender = u.Gender,
                        status = u.Active ? 1 : 2,
                        department = u.Departments.Select(int.Parse),
                        main_department = int.Parse(u.Departments.First())
                    })
                };
            }));
        }

        private static IResult Authorized(string token, Func<ThirdOrg, object> answer)
        {
            return token != null && Tokens.ContainsKey(token) ? Results.Json(answer(ThirdOrg.Load())) : Results.Json(new { errcode = 40014, errmsg = "invalid access_token" });
        }
    }
}
