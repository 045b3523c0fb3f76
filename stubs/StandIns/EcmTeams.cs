// Stand-in for the ECM's teams (kept in memory): TeamManager.CreateTeam, WebClient.CreateFolder under the team area
// (folder 7), TeamManager.SaveTeamUserList and SetTeamEmployeeStatus through /WebCore, TeamMember/GetTeamUserList (paged);
// and the org reads the team routes walk: child departments, users by id, groups by code and their users.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StandIns
{
    public static class EcmTeams
    {
        private class Team
        {
            public int Id { get; set; }

            public int FolderId { get; set; }

            public string Name { get; set; }

            public bool EmployeeStatus { get; set; } = true;

            public ConcurrentDictionary<string, string> Members { get; } = new ConcurrentDictionary<string, string>();
        }

        private static readonly ConcurrentDictionary<int, Team> Teams = new ConcurrentDictionary<int, Team>();
        /// <summary>
        /// 团队和文件夹的ID，从随机的起点递增（与之前运行留在数据库里的ID不重复）
        /// </summary>
        private static int _lastId = Random.Shared.Next(1, 100_000) * 10_000;

        /// <summary>
        /// /WebCore 的团队和文件夹操作；不认识的操作为 null
        /// </summary>
        public static IResult WebCore(IFormCollection form)
        {
            switch (form["module"] + "." + form["fun"])
            {
                case "TeamManager.CreateTeam":
                case "WebClient.CreateFolder" when form["parentFolderId"] == "7":
                    var team = new Team { Id = Interlocked.Increment(ref _lastId), FolderId = Interlocked.Increment(ref _lastId), Name = form["name"] };
                    Teams[team.Id] = team;
                    return Results.Json(new { result = 0, data = team.Id.ToString(), teamId = team.Id, folder = new { id = team.FolderId, name = team.Name, parentId = 7 } });
                case "TeamManager.SaveTeamUserList":
                    if (!Teams.TryGetValue(int.TryParse(form["teamId"], out var teamId) ? teamId : 0, out var saved))
                    {
                        return Results.Json(new { result = 3, message = "团队不存在" });
                    }

                    foreach (var member in Members(form["ijson"]).Concat(Members(form["ujson"])))
                    {
                        saved.Members[Ecm.Text(member, "userId")] = Ecm.Text(member, "name");
                    }

                    foreach (var member in Members(form["djson"]))
                    {
                        saved.Members.TryRemove(Ecm.Text(member, "userId"), out _);
                    }

                    return Results.Json(new { result = 0 });
                case "TeamManager.SetTeamEmployeeStatus":
                    var byFolder = Teams.Values.FirstOrDefault(t => t.Id.ToString() == form["teamId"] || t.FolderId.ToString() == form["folderId"]);
                    if (byFolder == null)
                    {
                        return Results.Json(new { result = 3, data = "团队不存在" });
                    }

                    byFolder.EmployeeStatus = form["status"] == "true";
                    return Results.Json(new { result = 0, data = "" });
                default:
                    return null;
            }
        }

        private static IEnumerable<JsonElement> Members(string json) =>
            string.IsNullOrWhiteSpace(json) ? Enumerable.Empty<JsonElement>() : JsonDocument.Parse(json).RootElement.EnumerateArray().ToList();

        public static void Map(WebApplication app, Sql sql)
        {
            app.MapGet("/api/services/TeamMember/GetTeamUserList", async (string token, int teamFolderId, int pageNumber, int pageSize) =>
            {
                var team = Teams.Values.FirstOrDefault(t => t.FolderId == teamFolderId);
                if (!await Ecm.IsToken(sql, token) || team == null)
                {
                    return Results.Json(new { result = team == null ? 3 : 401, totalCount = 0 });
                }

                return Results.Json(new
                {
                    result = 0,
                    totalCount = team.Members.Count,
                    teamUser = team.Members.Skip((pageNumber - 1) * pageSize).Take(pageSize)
                        .Select(m => new { TeamId = team.Id.ToString(), UserId = m.Key, UserName = m.Value, UserStatus = team.EmployeeStatus ? "1" : "0" })
                });
            });

            app.MapPost("/api/services/OrgUser/GetUserInfoListByUserIdList", async (JsonElement body) =>
            {
                if (!await Ecm.IsToken(sql, Ecm.Text(body, "token")))
                {
                    return Ecm.Result(401, "token无效");
                }

                var users = new List<object>();
                foreach (var id in body.GetProperty("userIdList").EnumerateArray())
                {
                    users.AddRange((await sql.Rows("select * from org_user where user_identityID = @p0", id.GetInt32())).Select(Ecm.UserInfo));
                }

                return Ecm.Result(0, "", users);
            });

            app.MapGet("/api/services/OrgDepartment/GetChildDepartmentList", async (string token, string departmentId) =>
            {
                if (!await Ecm.IsToken(sql, token))
                {
                    return Ecm.Result(401, "token无效");
                }

                var children = await sql.Rows("select d.*, exists(select 1 from org_department c where c.parent_id = d.id) as have_children from org_department d where d.parent_id = @p0", departmentId);
                return Ecm.Result(0, "", children.Select(d => new
                {
                    id = d["id"], code = d["code"], name = d["name"], parentId = d["parent_id"], identityId = d["identity_id"], haveChildren = Convert.ToInt32(d["have_children"]) == 1
                }));
            });

            app.MapGet("/api/services/OrgUserGroup/GetGroupInfoByCode", async (string token, string code) =>
            {
                var group = (await sql.Rows("select * from org_group where code = @p0", code)).FirstOrDefault();
                return !await Ecm.IsToken(sql, token) ? Ecm.Result(401, "token无效")
                    : group == null ? Ecm.Result(5, "用户组不存在") : Ecm.Result(0, "", new { id = group["id"], code = group["code"], name = group["name"], identityId = group["identity_id"] });
            });

            app.MapGet("/api/services/OrgUserGroup/GetUserListOfGroupByGroupId", async (string token, string groupId) =>
                !await Ecm.IsToken(sql, token) ? Ecm.Result(401, "token无效")
                    : Ecm.Result(0, "", (await sql.Rows("select u.* from org_groupmember m join org_user u on u.user_id = m.member_id where m.group_id = @p0", groupId)).Select(Ecm.UserInfo)));
        }
    }
}
