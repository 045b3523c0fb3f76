using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using MySqlConnector;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TelteBex.Tests
{
    /// <summary>
    /// CustomThirdService team routes against the ECM stand-in's teams and the eform team tables.
    /// </summary>
    [Collection("docking")]
    public class TeamTests : DockingTests
    {
        private readonly HttpClient _ecm = new HttpClient();
        private readonly string _p = "t" + Guid.NewGuid().ToString("N").Substring(0, 6);

        public TeamTests(DockingFactory factory) : base(factory)
        {
        }

        /// <summary>
        /// Department D (user a) with child department D2 (user b); user c elsewhere.
        /// </summary>
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            var p = _p;
            await DockingFactory.SqlAsync("insert into org_department (id, code, name, parent_id) values (@p0, @p0, '团队部', 'root-id'), (@p1, @p1, '团队二部', @p0)", p + "D", p + "D2");
            await DockingFactory.SqlAsync("insert into org_user (user_id, user_account, user_name, user_maindid) values (@p0, @p0, '甲', @p3), (@p1, @p1, '乙', @p4), (@p2, @p2, '丙', 'root-id')",
                p + "a", p + "b", p + "c", p + "D", p + "D2");
        }

        private async Task<string> TokenAsync() => await _client.GetStringAsync("/docking/api/gettokenbyname?account=admin&ip=127.0.0.1");

        /// <summary>
        /// The accounts the ECM team of the folder holds.
        /// </summary>
        private async Task<List<string>> EcmTeamAsync(int folderId)
        {
            var users = JObject.Parse(await _ecm.GetStringAsync($"http://nginx/api/services/TeamMember/GetTeamUserList?token={await TokenAsync()}&teamFolderId={folderId}&pageNumber=1&pageSize=100"));
            var ids = users["teamUser"].Select(u => (string)u["userId"]).ToArray();
            return ids.Length == 0 ? new List<string>() : await DockingFactory.RowsAsync($"select user_account from org_user where user_identityID in ({string.Join(",", ids.Select(int.Parse))})");
        }

        [Fact]
        public async Task ATeamCreatedForAThirdUserGetsItsMembersIntoTheEcm()
        {
            var created = JObject.Parse(await (await _client.PostAsJsonAsync("/docking/api/createteam", new
            {
                name = "项目组", category = "1", token = await TokenAsync(), context = "ctx", thirdTag = _p, account = "admin",
                thirduser = new { thirduid = _p, username = "第三方" }, users = new[] { _p + "a", _p + "b" }
            })).Content.ReadAsStringAsync());
            var teamId = (string)created["data"];
            Assert.Equal(new[] { teamId }, await DockingFactory.RowsAsync("select dataid from third_users_ref where third_uid = @p0", _p));
            Assert.Equal(new[] { _p + "a", _p + "b" }, await DockingFactory.RowsAsync("select useraccount from eform_zc_ecm_teammember where teamid = @p0", teamId));

            Assert.Equal("true", await _client.GetStringAsync($"/docking/api/addteamempbyteamid?teamId={teamId}&batchno={teamId}&ecmteamid={teamId}&applyaccount=admin"));
            Assert.Equal(new[] { _p + "a", _p + "b" }, await EcmTeamAsync((int)created["folder"]["id"]));
        }

        [Fact]
        public async Task ATeamFolderIsCreatedWithTheChosenMembersAndAlignedWhenOneLeaves()
        {
            var chosen = await _client.PostAsJsonAsync("/api/custom-third/select-member-section", new
            {
                TeamId = _p, BatchNo = "1", OperatorId = "admin-id", DefaultUserStr = "成员",
                Users = new[] { new { userid = _p + "c", useraccount = _p + "c", userstr = "丙" } },
                Depts = new[] { new { id = _p + "D", text = "团队部" } }
            });
            Assert.Equal("true", await chosen.Content.ReadAsStringAsync());
            Assert.Equal(new[] { _p + "a", _p + "b", _p + "c" }, await DockingFactory.RowsAsync("select useraccount from eform_zc_ecm_teammember where teamid = @p0", _p));

            var created = await _client.PostAsJsonAsync("/api/custom-third/team", new { TeamName = "团队", TeamSize = 100, TeamId = _p, BatchNo = "1", OprationUserId = "admin-id", CreateUserAccount = "admin" });
            Assert.Equal("true", await created.Content.ReadAsStringAsync());
            var ecmTeamId = int.Parse((await DockingFactory.RowsAsync("select ecmteamid from eform_zc_ecm_team_main where teamid = @p0", _p)).Single());
            var folderId = ecmTeamId + 1;
            Assert.Equal(new[] { _p + "a", _p + "b", _p + "c" }, await EcmTeamAsync(folderId));

            var left = (await DockingFactory.RowsAsync("select user_identityID from org_user where user_account = @p0", _p + "b")).Single();
            await _ecm.PostAsync("http://nginx/WebCore", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["module"] = "TeamManager", ["fun"] = "SaveTeamUserList", ["teamId"] = ecmTeamId.ToString(), ["djson"] = "[{\"userId\":\"" + left + "\"}]", ["token"] = await TokenAsync()
            }));
            Assert.Equal("true", await _client.GetStringAsync($"/api/custom-third/team-user-info-by-folder-id?account=admin&folderid={folderId}&teamid={ecmTeamId}"));
            Assert.Equal(new[] { _p + "a", _p + "c" }, await DockingFactory.RowsAsync("select useraccount from eform_zc_ecm_teammember where teamid = @p0", _p));

            var edit = JObject.Parse(await _client.GetStringAsync($"/docking/api/beforeeditteam?account=admin&folderid={folderId}&teamid={ecmTeamId}"));
            Assert.True((bool)edit["setresult"]);
            var status = JObject.Parse(await _ecm.GetStringAsync($"http://nginx/api/services/TeamMember/GetTeamUserList?token={await TokenAsync()}&teamFolderId={folderId}&pageNumber=1&pageSize=100"));
            Assert.All(status["teamUser"], u => Assert.Equal("0", (string)u["userStatus"]));
        }

        [Fact]
        public async Task AlignmentReadsEveryPageOfTheTeamFolder()
        {
            var more = Enumerable.Range(0, 100).Select(i => _p + "m" + i);
            await DockingFactory.SqlAsync("insert into org_user (user_id, user_account, user_name, user_maindid) values " + string.Join(", ", more.Select(m => $"('{m}', '{m}', '成员', '{_p}D')")));
            await _client.PostAsJsonAsync("/api/custom-third/select-member-section", new
            {
                TeamId = _p, BatchNo = "1", OperatorId = "admin-id", DefaultUserStr = "成员", Depts = new[] { new { id = _p + "D", text = "团队部" } }
            });
            await _client.PostAsJsonAsync("/api/custom-third/team", new { TeamName = "大团队", TeamSize = 200, TeamId = _p, BatchNo = "1", OprationUserId = "admin-id", CreateUserAccount = "admin" });
            var ecmTeamId = int.Parse((await DockingFactory.RowsAsync("select ecmteamid from eform_zc_ecm_team_main where teamid = @p0", _p)).Single());

            // 102 members: the ECM lists the folder over two pages of 100
            Assert.Equal("true", await _client.GetStringAsync($"/api/custom-third/team-user-info-by-folder-id?account=admin&folderid={ecmTeamId + 1}&teamid={ecmTeamId}"));
            Assert.Equal(new[] { "102" }, await DockingFactory.RowsAsync("select count(*) from eform_zc_ecm_teammember where teamid = @p0", _p));
        }

        [Fact]
        public async Task AChosenUserKeepsItsOwnRoleWhereOthersTakeTheDefault()
        {
            await _client.PostAsJsonAsync("/api/custom-third/select-member-section", new
            {
                TeamId = _p, BatchNo = "1", OperatorId = "admin-id", DefaultUser = "3", DefaultUserStr = "成员",
                Users = new object[] { new { userid = _p + "a", useraccount = _p + "a", userrole = "1", userrolestr = "负责人" }, new { userid = _p + "c", useraccount = _p + "c" } },
                Depts = new[] { new { id = _p + "D2", text = "团队二部" } }
            });

            Assert.Equal(new[] { _p + "a:1:负责人", _p + "b:3:成员", _p + "c:3:成员" },
                await DockingFactory.RowsAsync("select concat(useraccount, ':', userrole, ':', userrolestr) from eform_zc_ecm_teammember where teamid = @p0", _p));

            var nobody = await _client.PostAsJsonAsync("/api/custom-third/select-member-section", new { TeamId = _p });
            Assert.Equal("x90001", (string)JObject.Parse(await nobody.Content.ReadAsStringAsync())["code"]);
        }

        [Fact]
        public async Task MembersAreChosenFromTheChildDepartmentsOfADepartment()
        {
            await _client.PostAsJsonAsync("/docking/api/chooseteammembers", new { DefaultDeptId = _p + "D", Token = await TokenAsync(), TeamId = _p, BatchNo = "1", OperatorId = "admin-id" });

            Assert.Equal(new[] { _p + "b:团队二部" }, await DockingFactory.RowsAsync("select concat(useraccount, ':', userdept) from eform_zc_ecm_teammember where teamid = @p0", _p));
        }

        [Fact]
        public async Task TheLeadersOfAGroupAreItsMembersInTheDepartment()
        {
            await DockingFactory.SqlAsync("insert into org_group (id, code, name) values (@p0, @p0, '领导组')", _p + "G");
            await DockingFactory.SqlAsync("insert into org_groupmember values (@p0, @p1), (@p0, @p2)", _p + "G", _p + "b", _p + "c");

            var leaders = JArray.Parse(await _client.GetStringAsync($"/docking/api/getleaderlistbyusergroupcode?token={await TokenAsync()}&code={_p}G&deptid={_p}D"));

            Assert.Equal(new[] { _p + "b" }, leaders.Select(l => (string)l["account"]));
        }
    }
}
