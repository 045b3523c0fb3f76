// Stand-in for the ECM's third-party interface (/v2/thirdparty/*, header accessToken = the system util token):
// org/info gives a department its rud and makes it the current object (an unknown code clears it), msg/all answers that object, org/disable logs
// off its users, org/lock locks them (status 2) and user/unlock unlocks them.
using System.Collections.Concurrent;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandIns
{
    public static class EcmThirdParty
    {
        private static readonly ConcurrentDictionary<string, string> Current = new ConcurrentDictionary<string, string>();

        public static void Map(WebApplication app, Sql sql, string utilToken)
        {
            var v2 = app.MapGroup("/v2/thirdparty");
            v2.AddEndpointFilter(async (context, next) => context.HttpContext.Request.Headers["accessToken"] == utilToken
                ? await next(context) : Results.Json(new { status = 401, msg = "accessToken无效" }, statusCode: 401));

            v2.MapPost("/org/info", async (HttpRequest request, JsonElement body) =>
            {
                var dept = (await sql.Rows("select id from org_department where code = @p0", Ecm.Text(body, "code"))).FirstOrDefault();
                if (dept == null)
                {
                    Current.TryRemove(request.Headers["accessToken"], out _);
                    return Answer(1, "部门不存在");
                }

                await sql.Run("update org_department set third_part_id = @p1 where id = @p0", dept["id"], Ecm.Text(body, "thr_unique"));
                Current[request.Headers["accessToken"]] = (string)dept["id"];
                return Answer(0, "");
            });

            v2.MapGet("/msg/all", (HttpRequest request) => Current.TryGetValue(request.Headers["accessToken"], out var id)
                ? Results.Json(new { Success = true, Result = 0, Id = id }) : Results.Json(new { Success = false, Result = 1, Message = "没有操作对象" }));

            v2.MapPost("/org/disable", (JsonElement body) => SetStatus(sql, body, "user_status <> 1", 1));
            v2.MapPost("/org/lock", (JsonElement body) => SetStatus(sql, body, "user_status = 0", 2));
            v2.MapPost("/user/unlock", (JsonElement body) => SetStatus(sql, body, "user_status = 2", 0));
        }

        /// <summary>
        /// 正文 Id 所指部门下符合条件的用户改为 status
        /// </summary>
        private static async Task<IResult> SetStatus(Sql sql, JsonElement body, string condition, int status)
        {
            var id = Ecm.Text(body, "Id");
            if (id == null || !await sql.Exists("select 1 from org_department where id = @p0", id))
            {
                return Answer(1, "用户对应的操作对象不存在");
            }

            var users = await sql.Rows($"select * from org_user where user_maindid = @p0 and {condition}", id);
            await sql.Run($"update org_user set user_status = @p1 where user_maindid = @p0 and {condition}", id, status);
            return Results.Json(new { status = 0, msg = "", data = users.Select(Ecm.UserInfo) });
        }

        private static IResult Answer(int status, string msg) => Results.Json(new { status, msg });
    }
}
