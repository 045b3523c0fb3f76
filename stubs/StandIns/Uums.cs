// Stand-in for the UUMS org system and its "blue" OAuth gateway: client-credential tokens, the org and user capture
// (app code in the appCode header) and the paged position list (token in Authorization), from the org file.
using System;
using System.Collections.Concurrent;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandIns
{
    public static class Uums
    {
        internal static readonly ConcurrentDictionary<string, bool> Tokens = new ConcurrentDictionary<string, bool>();

        public static void Map(WebApplication app)
        {
            app.MapPost("/blue/oauth/token", (HttpRequest request) =>
            {
                var form = request.Form;
                if (form["grant_type"] != "client_credentials" || !ThirdOrg.Load().Allows(form["client_id"], form["client_secret"]))
                {
                    return Results.Json(new { error = "invalid_client", error_description = "Bad client credentials" }, statusCode: 401);
                }

                var token = Guid.NewGuid().ToString();
                Tokens[token] = true;
                return Results.Json(new { value = token, tokenType = "bearer", expiresIn = 7200, expired = false });
            });

            app.MapGet("/uums-server/api/org/capture", (HttpRequest request) => ByAppCode(request, org => org.Departments.Select((d, i) => new
            {
                dept_code = d.Id,
                dept_name = d.Name,
                parent_dept_code = d.ParentId == "0" ? "" : d.ParentId,
                order_by = i + 1
            })));

            app.MapGet("/uums-server/api/user/capture", (HttpRequest request) => ByAppCode(request, org => org.Users.Select((u, i) => new
            {
                user_code = u.Account,
                user_name = u.Name,
                dept_code = u.Departments.FirstOrDefault(),
                sex = u.Gender,
                status = u.Active ? 1 : 0,
                order_num = i + 1,
                position_code = u.Posts.FirstOrDefault(),
                email = u.Email
            })));

            app.MapGet("/blue/v1/position/page", (HttpRequest request, int size, int current) =>
            {
                if (!Tokens.ContainsKey(request.Headers.Authorization.ToString().Replace("Bearer ", "")))
                {
                    return Results.Json(new { code = "401", msg = "token无效" }, statusCode: 401);
                }

                var posts = ThirdOrg.Load().Posts;
                var records = posts.Skip((current - 1) * size).Take(size).Select((p, i) => new { positionCode = p.Id, positionName = p.Name, status = true, sort = i + 1 }).ToList();
                return Results.Json(new { code = "0", data = new { current, size, total = posts.Count, pages = (posts.Count + size - 1) / size, records } });
            });
        }

        private static IResult ByAppCode(HttpRequest request, Func<ThirdOrg, object> answer)
        {
            var org = ThirdOrg.Load();
            return request.Headers["appCode"] == org.AppKey ? Results.Json(new { code = "0", data = answer(org) }) : Results.Json(new { code = "1", data = Array.Empty<object>() });
        }
    }
}
