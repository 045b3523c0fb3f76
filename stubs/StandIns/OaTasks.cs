// Stand-in for the OA "blue" task portal: /blue/task/add, cancel, complete and view, with the client token of
// /blue/oauth/token (Uums.cs) in Authorization; tasks are kept in memory by appTaskId.
using System;
using System.Collections.Concurrent;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandIns
{
    public static class OaTasks
    {
        private static readonly ConcurrentDictionary<string, JsonElement> Tasks = new ConcurrentDictionary<string, JsonElement>();
        private static readonly ConcurrentDictionary<string, string> States = new ConcurrentDictionary<string, string>();

        public static void Map(WebApplication app)
        {
            app.MapPost("/blue/task/add", (HttpRequest request, JsonElement task) => Authorized(request, () =>
            {
                var id = Ecm.Text(task, "appTaskId");
                if (string.IsNullOrEmpty(id) || !Tasks.TryAdd(id, task))
                {
                    return Answer(1, false, "待办已存在或缺少appTaskId");
                }

                States[id] = "todo";
                return Answer(0, true, "");
            }));

            app.MapPost("/blue/task/cancel", (HttpRequest request, JsonElement task) => Authorized(request, () => Move(Ecm.Text(task, "appTaskId"), "cancelled")));

            app.MapPost("/blue/task/complete", (HttpRequest request, JsonElement task) => Authorized(request, () => Move(Ecm.Text(task, "appTaskId"), "done")));

            app.MapGet("/blue/task/view", (HttpRequest request, string appTaskId) => Authorized(request, () =>
                Tasks.TryGetValue(appTaskId ?? "", out var task)
                    ? Results.Json(new { code = 0, message = "", data = new { state = States[appTaskId], task } })
                    : Answer(1, false, "待办不存在")));
        }

        /// <summary>
        /// 只有待办中的任务能撤销或完成
        /// </summary>
        private static IResult Move(string id, string state)
        {
            if (id == null || !States.TryGetValue(id, out var current))
            {
                return Answer(1, false, "待办不存在");
            }

            return current == "todo" && States.TryUpdate(id, state, current) ? Answer(0, true, "") : Answer(2, false, "待办已" + current);
        }

        private static IResult Answer(int code, bool data, string message) => Results.Json(new { code, data, message });

        private static IResult Authorized(HttpRequest request, Func<IResult> answer)
        {
            var token = request.Headers.Authorization.ToString().Replace("Bearer ", "");
            return Uums.Tokens.ContainsKey(token) ? answer() : Results.Json(new { code = 401, data = false, message = "token无效" }, statusCode: 401);
        }
    }
}
