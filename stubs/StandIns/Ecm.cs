// Stand-in for the ECM document server (a host program, not rebuilt): the org REST calls the docking makes.
// Org writes go into the ECM tables of MariaDB (stubs/StandIns/sql/ecm.sql), so the docking reads back what it created.
// Tokens come from integration login (checked against the configured integration key) or from Org/CreateAppInteg.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using MySqlConnector;

namespace StandIns
{
    public static class Ecm
    {
        private static readonly ConcurrentDictionary<string, string> LoginTokens = new ConcurrentDictionary<string, string>();

        public static void Map(WebApplication app, Sql sql, string integrationKey)
        {

            app.MapPost("/api/services/Org/UserLoginIntegrationByUserLoginName", async (HttpRequest request) =>
            {
                var body = await Body(request);
                if (Text(body, "IntegrationKey") != integrationKey)
                {
                    return Result(1, "集成密钥错误");
                }

                var user = (await sql.Rows("select user_account, user_status from org_user where user_account = @p0", Text(body, "LoginName"))).FirstOrDefault();
                if (user == null || Convert.ToInt32(user["user_status"]) != 0)
                {
                    return Result(2, "用户不存在或不可用");
                }

                var token = Guid.NewGuid().ToString("N");
                LoginTokens[token] = (string)user["user_account"];
                return Result(0, "", token);
            });

            app.MapPost("/WebCore", async (HttpRequest request) => await WebCore(sql, await request.ReadFormAsync()));

            app.MapGet("/api/services/Org/CheckUserTokenValidity", async (string token) => Result(0, "", await AccountOf(sql, token) != null));

            app.MapPost("/api/services/Org/CreateAppInteg", (HttpRequest request) => Authorized(sql, request, async body =>
            {
                var token = Guid.NewGuid().ToString("N");
                await sql.Run("insert into org_appinteg (account, name, title, token) values (@p0, @p1, @p2, @p3)",
                    Text(body, "Account"), Text(body, "Name"), Text(body, "Title"), token);
                return Result(0, "", token);
            }));

            app.MapPost("/api/services/OrgV2Department/CreateDepartment", (HttpRequest request) => Authorized(sql, request, async body =>
            {
                var code = Text(body, "Code");
                if (await sql.Exists("select 1 from org_department where code = @p0", code))
                {
                    return Result(3, "部门编码已存在");
                }

                var parentId = Text(body, "ParentId");
                var parent = string.IsNullOrEmpty(parentId) ? null : (await sql.Rows("select * from org_department where id = @p0", parentId)).FirstOrDefault();
                if (!string.IsNullOrEmpty(parentId) && parent == null)
                {
                    return Result(4, "上级部门不存在");
                }

                string id = Guid.NewGuid().ToString(), positionId = Guid.NewGuid().ToString();
                await sql.Run("insert into org_department (id, code, name, parent_id, remark, master_position_id, sort, third_part_id) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                    id, code, Text(body, "Name"), parentId, Text(body, "Remark"), positionId, Int(body, "Sort"), Text(body, "ThirdPartId"));
                await sql.Run("insert into org_position (id, code, name, parent_id, dept_id, position_type) values (@p0, @p1, @p2, @p3, @p4, 1)",
                    positionId, code, Text(body, "Name"), parent?["master_position_id"], id);
                var identityId = await sql.Scalar("select identity_id from org_department where id = @p0", id);
                var positionIdentityId = await sql.Scalar("select identity_id from org_position where id = @p0", positionId);
                return Result(0, "", JsonSerializer.Serialize(new { Id = id, IdentityId = identityId, PositionId = positionId, PositionIdentytiId = positionIdentityId }));
            }));

            app.MapPost("/api/services/OrgV2Department/EditDepartment", (HttpRequest request) => Authorized(sql, request, async body =>
            {
                var changed = await sql.Run("update org_department set code = @p1, name = @p2, parent_id = @p3, remark = @p4, sort = @p5 where identity_id = @p0",
                    Int(body, "Id"), Text(body, "Code"), Text(body, "Name"), Text(body, "ParentId"), Text(body, "Remark"), Int(body, "Sort"));
                return changed == 0 ? Result(5, "部门不存在") : Result(0, "修改成功");
            }));

            app.MapPost("/api/services/OrgDepartment/DeleteDepartmentById", (HttpRequest request) => Authorized(sql, request, async body =>
            {
                var id = Text(body, "Id");
                if (await sql.Exists("select 1 from org_department where parent_id = @p0 union select 1 from org_user where user_maindid = @p0 and user_status = 0", id))
                {
                    return Result(6, "部门下还有子部门或用户");
                }

                await sql.Run("delete from org_position where dept_id = @p0 and position_type = 1", id);
                return await sql.Run("delete from org_department where id = @p0", id) == 0 ? Result(5, "部门不存在") : Result(0, "删除成功");
            }));

            app.MapPost("/api/services/OrgV2Position/CreatePosition", (HttpRequest request) => Authorized(sql, request, async body =>
            {
                var code = Text(body, "Code");
                if (await sql.Exists("select 1 from org_position where code = @p0", code))
                {
                    return Result(3, "职位编码已存在");
                }

                var parent = (await sql.Rows("select * from org_position where id = @p0", Text(body, "ParentId"))).FirstOrDefault();
                if (parent == null)
                {
                    return Result(4, "上级职位不存在");
                }

                var id = Guid.NewGuid().ToString();
                await sql.Run("insert into org_position (id, code, name, parent_id, dept_id, remark, sort, position_type) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, 0)",
                    id, code, Text(body, "Name"), parent["id"], parent["dept_id"], Text(body, "Remark"), Int(body, "Sort"));
                return Result(0, "", JsonSerializer.Serialize(new { Id = id, IdentityId = await sql.Scalar("select identity_id from org_position where id = @p0", id) }));
            }));

            app.MapPost("/api/services/OrgV2Position/EditPosition", (HttpRequest request) => Authorized(sql, request, async body =>
            {
                var changed = await sql.Run("update org_position set code = @p1, name = @p2, parent_id = @p3, remark = @p4, sort = @p5 where id = @p0",
                    Text(body, "Id"), Text(body, "Code"), Text(body, "Name"), Text(body, "ParentId"), Text(body, "Remark"), Int(body, "Sort"));
                return changed == 0 ? Result(5, "职位不存在") : Result(0, "修改成功");
            }));

            app.MapPost("/api/services/OrgPosition/DeletePositionById", (HttpRequest request) => Authorized(sql, request, async body =>
            {
                var id = Text(body, "Id");
                if (await sql.Exists("select 1 from org_position where parent_id = @p0 union select 1 from org_userposition where position_id = @p0", id))
                {
                    return Result(6, "职位下还有子职位或用户");
                }

                return await sql.Run("delete from org_position where id = @p0", id) == 0 ? Result(5, "职位不存在") : Result(0, "删除成功");
            }));

            foreach (var path in new[] { "/api/services/OrgV2User/CreateUser", "/api/services/OrgUser/CreateUser" })
            {
                app.MapPost(path, (HttpRequest request) => Authorized(sql, request, async body =>
                {
                    if (await sql.Exists("select 1 from org_user where user_account = @p0", Text(body, "UserAccount")))
                    {
                        return Result(3, "账号已存在");
                    }

                    var id = Guid.NewGuid().ToString();
                    await sql.Run("insert into org_user (user_id, user_account) values (@p0, @p1)", id, Text(body, "UserAccount"));
                    await SaveUser(sql, id, body);
                    return Result(0, "", JsonSerializer.Serialize(new { Id = id, IdentityId = await sql.Scalar("select user_identityID from org_user where user_id = @p0", id) }));
                }));
            }

            app.MapPost("/api/services/OrgUser/EditUser", (HttpRequest request) => Authorized(sql, request, async body =>
            {
                var id = Text(body, "UserId");
                if (!await sql.Exists("select 1 from org_user where user_id = @p0", id))
                {
                    return Result(5, "用户不存在");
                }

                await SaveUser(sql, id, body);
                return Result(0, "修改成功");
            }));

            app.MapPost("/api/services/OrgUser/Logoff", (HttpRequest request) => Authorized(sql, request, async body =>
            {
                foreach (var id in Array(body, "Ids"))
                {
                    await sql.Run("update org_user set user_status = 1 where user_id = @p0", id.GetString());
                }

                return Result(0, "注销成功");
            }));

            app.MapPost("/api/services/OrgUser/ActivateUser", (HttpRequest request) => Authorized(sql, request, async body =>
            {
                var mainPid = Text(body, "MainPid");
                foreach (var id in Array(body, "Ids").Select(i => i.GetString()))
                {
                    await sql.Run("update org_user set user_status = 0 where user_id = @p0", id);
                    var positions = Array(body, "PositionIds").Select(p => p.GetString()).Where(p => p != mainPid);
                    await SavePositions(sql, id, new[] { (mainPid, true) }.Concat(positions.Select(p => (p, false))));
                }

                return Result(0, "激活成功");
            }));

            app.MapPost("/api/services/OrgUser/ToggleLockUser", async (HttpRequest request) =>
            {
                var body = await Body(request);
                if (await AccountOf(sql, Text(body, "token") ?? Text(body, "id")) == null)
                {
                    return Result(401, "token无效");
                }

                foreach (var id in Array(body, "userIds").Select(i => i.GetString()))
                {
                    await sql.Run("update org_user set user_status = if(user_status = 0, 1, 0) where user_id = @p0", id);
                }

                return Result(0, "");
            });

            app.MapGet("/api/services/OrgDepartment/GetUserListByDepartmentId", async (string token, string departmentId, bool? recursive) =>
            {
                if (await AccountOf(sql, token) == null)
                {
                    return Result(401, "token无效");
                }

                var departments = new List<string> { departmentId };
                for (var i = 0; recursive == true && i < departments.Count; i++)
                {
                    departments.AddRange((await sql.Rows("select id from org_department where parent_id = @p0", departments[i])).Select(r => (string)r["id"]));
                }

                var users = new List<object>();
                foreach (var dept in departments)
                {
                    users.AddRange((await sql.Rows("select * from org_user where user_maindid = @p0", dept)).Select(UserInfo));
                }

                return Result(0, "", users);
            });

            app.MapPost("/api/services/OrgUserGroup/CreateGroup", (HttpRequest request) => Authorized(sql, request, async body =>
            {
                if (await sql.Exists("select 1 from org_group where code = @p0", Text(body, "Code")))
                {
                    return Result(3, "用户组编码已存在");
                }

                var id = Guid.NewGuid().ToString();
                await sql.Run("insert into org_group (id, code, name, remark, sort) values (@p0, @p1, @p2, @p3, @p4)",
                    id, Text(body, "Code"), Text(body, "Name"), Text(body, "Remark"), Int(body, "Sort"));
                return Result(0, "", JsonSerializer.Serialize(new { Id = id }));
            }));

            app.MapPost("/api/services/OrgUserGroup/EditGroup", (HttpRequest request) => Authorized(sql, request, async body =>
            {
                var changed = await sql.Run("update org_group set code = @p1, name = @p2, remark = @p3, sort = @p4 where id = @p0",
                    Text(body, "Id"), Text(body, "Code"), Text(body, "Name"), Text(body, "Remark"), Int(body, "Sort"));
                return changed == 0 ? Result(5, "用户组不存在") : Result(0, "修改成功");
            }));

            app.MapPost("/api/services/OrgUserGroup/DeleteGroupById", (HttpRequest request) => Authorized(sql, request, async body =>
            {
                await sql.Run("delete from org_groupmember where group_id = @p0", Text(body, "Id"));
                return await sql.Run("delete from org_group where id = @p0", Text(body, "Id")) == 0 ? Result(5, "用户组不存在") : Result(0, "删除成功");
            }));
        }

        /// <summary>
        /// /WebCore：表单的 module 和 fun 指定操作，结果为 { result, data }
        /// </summary>
        private static async Task<IResult> WebCore(Sql sql, IFormCollection form)
        {
            switch (form["module"] + "." + form["fun"])
            {
                case "OrgnizationManager.ImpersonationLoginByUserName":
                    var user = (await sql.Rows("select user_account from org_user where user_account = @p0 and user_status = 0", (string)form["username"])).FirstOrDefault();
                    if (user == null)
                    {
                        return Results.Json(new { result = 2, data = "" });
                    }

                    var token = Guid.NewGuid().ToString("N");
                    LoginTokens[token] = (string)user["user_account"];
                    return Results.Json(new { result = 0, data = token });
                case "OrgnizationManager.UndoImpersonate":
                    return Results.Json(new { result = LoginTokens.TryRemove((string)form["token"] ?? "", out _) ? 0 : 1 });
                default:
                    return await IsToken(sql, form["token"]) ? EcmTeams.WebCore(form) ?? await EcmFiles.WebCore(sql, form) ?? Results.Json(new { result = 404, data = "unknown " + form["module"] + "." + form["fun"] })
                        : Results.Json(new { result = 401, data = "token无效" });
            }
        }

        /// <summary>
        /// 用户的字段、职位（CustomPostions）与用户组（GroupIds，逗号分隔）
        /// </summary>
        private static async Task SaveUser(Sql sql, string id, JsonElement body)
        {
            await sql.Run("update org_user set user_name = @p1, user_code = @p2, user_email = @p3, user_mobile = @p4, user_telephone = @p5, user_fax = @p6, " +
                "user_gender = @p7, user_remark = @p8, user_sort = @p9, user_third_part_id = @p10, user_origin = @p11, user_birthday = @p12 where user_id = @p0",
                id, Text(body, "UserName"), Text(body, "UserCode"), Text(body, "UserEmail"), Text(body, "UserMobile"), Text(body, "UserTelephone"),
                Text(body, "UserFax"), Int(body, "UserGender"), Text(body, "UserRemark"), Int(body, "UserSort"), Text(body, "UserThirdPartId"),
                Int(body, "UserOrigin"), Text(body, "UserBirthday"));
            if (body.TryGetProperty("CustomPostions", out var positions) && positions.ValueKind == JsonValueKind.Array)
            {
                await SavePositions(sql, id, positions.EnumerateArray().Select(p => (Text(p, "PositionId"), p.GetProperty("IsMain").GetBoolean())));
            }

            await sql.Run("delete from org_groupmember where member_id = @p0", id);
            foreach (var groupId in (Text(body, "GroupIds") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                await sql.Run("insert into org_groupmember (group_id, member_id) values (@p0, @p1)", groupId, id);
            }
        }

        private static async Task SavePositions(Sql sql, string userId, IEnumerable<(string PositionId, bool Main)> positions)
        {
            await sql.Run("delete from org_userposition where user_id = @p0", userId);
            foreach (var (positionId, main) in positions.Where(p => !string.IsNullOrEmpty(p.PositionId)).DistinctBy(p => p.PositionId))
            {
                await sql.Run("insert into org_userposition (user_id, position_id, main) values (@p0, @p1, @p2)", userId, positionId, main);
                if (main)
                {
                    await sql.Run("update org_user set user_mainpid = @p1, user_maindid = (select dept_id from org_position where id = @p1) where user_id = @p0", userId, positionId);
                }
            }
        }

        internal static async Task<bool> IsToken(Sql sql, string token) => await AccountOf(sql, token) != null;

        internal static async Task<string> AccountOf(Sql sql, string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }

            return LoginTokens.TryGetValue(token, out var account) ? account
                : (await sql.Rows("select account from org_appinteg where token = @p0", token)).Select(r => (string)r["account"]).FirstOrDefault();
        }

        /// <summary>
        /// 用户信息（OrgUser/OrgDepartment 接口的形式）
        /// </summary>
        internal static object UserInfo(Dictionary<string, object> user) => new
        {
            id = user["user_id"],
            identityId = user["user_identityID"],
            account = user["user_account"],
            code = user["user_code"],
            name = user["user_name"],
            email = user["user_email"],
            mobile = user["user_mobile"],
            status = user["user_status"],
            mainDepartmentId = user["user_maindid"],
            mainPositionId = user["user_mainpid"]
        };

        /// <summary>
        /// 正文的 Token 有效才执行
        /// </summary>
        private static async Task<IResult> Authorized(Sql sql, HttpRequest request, Func<JsonElement, Task<IResult>> action)
        {
            var body = await Body(request);
            return await AccountOf(sql, Text(body, "Token")) == null ? Result(401, "token无效") : await action(body);
        }

        private static async Task<JsonElement> Body(HttpRequest request) => (await JsonDocument.ParseAsync(request.Body)).RootElement;

        /// <summary>
        /// 正文的字段（名字不分大小写）
        /// </summary>
        internal static string Text(JsonElement body, string name)
        {
            var value = body.ValueKind != JsonValueKind.Object ? default
                : body.EnumerateObject().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)).Value;
            return value.ValueKind is JsonValueKind.Undefined or JsonValueKind.Null ? null
                : value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
        }

        private static IEnumerable<JsonElement> Array(JsonElement body, string name) =>
            body.EnumerateObject().First(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)).Value.EnumerateArray();

        internal static int Int(JsonElement body, string name) => int.TryParse(Text(body, name), out var value) ? value : 0;

        internal static IResult Result(int result, string message, object data = null) => Results.Json(new { result, message, data });
    }

    /// <summary>
    /// MariaDB 上的参数化 SQL（参数名 @p0、@p1 …）
    /// </summary>
    public class Sql
    {
        private readonly string _connectionString;

        public Sql(string connectionString)
        {
            _connectionString = connectionString;
        }

        private async Task<T> With<T>(string sql, object[] values, Func<MySqlCommand, Task<T>> run)
        {
            await using var connection = new MySqlConnection(_connectionString);
            await connection.OpenAsync();
            await using var command = new MySqlCommand(sql, connection);
            for (var i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            }

            return await run(command);
        }

        public Task<int> Run(string sql, params object[] values) => With(sql, values, c => c.ExecuteNonQueryAsync());

        public Task<object> Scalar(string sql, params object[] values) => With(sql, values, c => c.ExecuteScalarAsync());

        public async Task<bool> Exists(string sql, params object[] values) => await Scalar(sql, values) != null;

        public Task<List<Dictionary<string, object>>> Rows(string sql, params object[] values) => With(sql, values, async c =>
        {
            var rows = new List<Dictionary<string, object>>();
            await using var reader = await c.ExecuteReaderAsync();
            while (await reader.ReadAsync())
            {
                rows.Add(Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, i => reader.IsDBNull(i) ? null : reader.GetValue(i)));
            }

            return rows;
        });
    }
}
