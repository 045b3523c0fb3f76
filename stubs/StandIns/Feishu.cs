// Stand-in for Feishu's open API (https://open.feishu.cn): tenant token, departments under a parent (with fetch_child)
// and the users of a department, paged with page_size/page_token, from the org file (ThirdOrg).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandIns
{
    public static class Feishu
    {
        private static readonly ConcurrentDictionary<string, bool> Tokens = new ConcurrentDictionary<string, bool>();

        public static void Map(WebApplication app)
        {
            var feishu = app.MapGroup("/open-apis").RequireHost("open.feishu.cn");
            feishu.MapPost("/auth/v3/tenant_access_token/internal", (JsonElement body) =>
            {
                if (!ThirdOrg.Load().Allows(Ecm.Text(body, "app_id"), Ecm.Text(body, "app_secret")))
                {
                    return Results.Json(new { code = 10014, msg = "app secret invalid" });
                }

                var token = "t-" + Guid.NewGuid().ToString("N");
                Tokens[token] = true;
                return Results.Json(new { code = 0, msg = "ok", tenant_access_token = token, expire = 7200 });
            });

            feishu.MapGet("/contact/v3/departments", (HttpRequest request, string parent_department_id, bool fetch_child, int page_size, string page_token) =>
                Authorized(request, org =>
                {
                    var departments = (fetch_child ? org.Descendants(parent_department_id) : org.Children(parent_department_id))
                        .Select(d => (object)new { department_id = d.Id, name = d.Name, parent_department_id = d.ParentId, status = new { is_deleted = false } });
                    return Page(departments.ToList(), page_size, page_token);
                }));

            feishu.MapGet("/contact/v3/users", (HttpRequest request, string department_id, int page_size, string page_token) =>
                Authorized(request, org =>
                {
                    var users = org.Users.Where(u => u.Departments.Contains(department_id)).Select(u => (object)new
                    {
                        user_id = u.Id,
                        name = u.Name,
                        email = u.Email,
                        mobile = u.Mobile,
                        gender = u.Gender,
                        status = new { is_activated = u.Active, is_resigned = !u.Active, is_frozen = false },
                        department_ids = u.Departments
                    });
                    return Page(users.ToList(), page_size, page_token);
                }));
        }

        /// <summary>
        /// page_token 为下一页的起始位置，最后一页不再给出
        /// </summary>
        private static object Page(List<object> items, int pageSize, string pageToken)
        {
            var start = int.TryParse(pageToken, out var offset) ? offset : 0;
            var size = pageSize > 0 ? pageSize : 50;
            var hasMore = start + size < items.Count;
            return new { code = 0, msg = "success", data = new { has_more = hasMore, page_token = hasMore ? (start + size).ToString() : null, items = items.Skip(start).Take(size) } };
        }

        private static IResult Authorized(HttpRequest request, Func<ThirdOrg, object> answer)
        {
            var token = request.Headers.Authorization.ToString().Replace("Bearer ", "");
            return Tokens.ContainsKey(token) ? Results.Json(answer(ThirdOrg.Load())) : Results.Json(new { code = 99991663, msg = "Invalid access token for authorization" });
        }
    }
}
