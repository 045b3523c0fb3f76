using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using MySqlConnector;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TelteBex.Tests
{
    /// <summary>
    /// CustomThirdService org routes against the ECM stand-in: callnotice, upadate-team-user, department change,
    /// disable-and-lock and the security levels.
    /// </summary>
    [Collection("docking")]
    public class CustomThirdOrgTests : DockingTests
    {
        private readonly string _p = "n" + Guid.NewGuid().ToString("N").Substring(0, 6);

        public CustomThirdOrgTests(DockingFactory factory) : base(factory)
        {
        }

        private async Task<HttpResponseMessage> NoticeAsync(string tag, string @event, object data, string isthrow = "0")
        {
            return await _client.PostAsJsonAsync("/docking/api/callnotice?isthrow=" + isthrow, new { tag, @event, data = JsonConvert.SerializeObject(data) });
        }

        private static async Task<string> CodeAsync(HttpResponseMessage response) => (string)JObject.Parse(await response.Content.ReadAsStringAsync())["code"];

        private Task<List<string>> StatusAsync() => DockingFactory.RowsAsync("select user_status from org_user where user_account = @p0", _p + "u");

        private async Task DepartmentAndUserAsync()
        {
            Assert.Equal("0", await CodeAsync(await NoticeAsync("department", "insert", new { departmentCode = _p + "D", departmentName = "通知部", parentCode = "ROOT" })));
            Assert.Equal("0", await CodeAsync(await NoticeAsync("user", "insert", new { loginName = _p + "u", name = "通知用户", userCode = _p + "U", status = true, department = new { departmentCode = _p + "D", main = true } })));
        }

        [Fact]
        public async Task NoticesCreateUpdateAndDeleteDepartmentsAndUsers()
        {
            await DepartmentAndUserAsync();
            Assert.Equal("0", await CodeAsync(await NoticeAsync("department", "insert", new { departmentCode = _p + "D2", departmentName = "二部", parentCode = _p + "D" })));
            Assert.Equal(new[] { "ROOT" }, await DockingFactory.RowsAsync("select p.code from org_department d join org_department p on p.id = d.parent_id where d.code = @p0", _p + "D"));

            Assert.Equal("0", await CodeAsync(await NoticeAsync("user", "update", new
            {
                loginName = _p + "u", name = "改名", userCode = _p + "U", status = true, department = new { departmentCode = _p + "D", main = true },
                departments = new[] { new { departmentCode = _p + "D", main = true }, new { departmentCode = _p + "D2", main = false } }
            })));
            Assert.Equal(new[] { _p + "D2:0", _p + "D:1" }, await DockingFactory.RowsAsync(
                "select concat(p.code, ':', up.main) from org_userposition up join org_position p on p.id = up.position_id join org_user u on u.user_id = up.user_id where u.user_account = @p0", _p + "u"));

            Assert.Equal("0", await CodeAsync(await NoticeAsync("department", "update", new { departmentCode = _p + "D2", departmentName = "二部改", parentCode = "ROOT", sort = 2 })));
            Assert.Equal(new[] { "二部改" }, await DockingFactory.RowsAsync("select name from org_department where code = @p0", _p + "D2"));

            Assert.Equal("0", await CodeAsync(await NoticeAsync("user", "delete", new { loginName = _p + "u" })));
            Assert.Equal(new[] { "1" }, await StatusAsync());
            await DockingFactory.SqlAsync("delete from org_userposition where user_id = (select user_id from org_user where user_account = @p0)", _p + "u");
            Assert.Equal("0", await CodeAsync(await NoticeAsync("department", "delete", new { departmentCode = _p + "D2" })));
            Assert.Empty(await DockingFactory.RowsAsync("select id from org_department where code = @p0", _p + "D2"));
        }

        [Fact]
        public async Task BadNoticesGiveTheirErrorCodes()
        {
            await DepartmentAndUserAsync();

            Assert.Equal("D3005", await CodeAsync(await NoticeAsync("department", "insert", new { departmentCode = _p + "D", departmentName = "x", parentCode = "ROOT" })));
            Assert.Equal("D3004", await CodeAsync(await NoticeAsync("department", "insert", new { departmentCode = _p + "X", departmentName = "x", parentCode = "none" }, "1")));
            Assert.Equal("D3003", await CodeAsync(await NoticeAsync("department", "update", new { departmentCode = _p + "none", departmentName = "x" })));
            Assert.Equal("D5004", await CodeAsync(await NoticeAsync("user", "insert", new { loginName = _p + "u", department = new { departmentCode = _p + "D" } })));
            Assert.Equal("D5005", await CodeAsync(await NoticeAsync("user", "insert", new { loginName = _p + "v", userCode = _p + "U", department = new { departmentCode = _p + "D" } })));
            Assert.Equal("D5003", await CodeAsync(await NoticeAsync("user", "insert", new { loginName = _p + "v", department = new { departmentCode = "none" } })));
            Assert.Equal("D5010", await CodeAsync(await NoticeAsync("user", "delete", new { loginName = _p + "none" })));
            Assert.Equal("D5001", await CodeAsync(await NoticeAsync("user", "insert", new { loginName = _p + "v", name = "无部门", status = true })));
            Assert.Equal("D5001", await CodeAsync(await NoticeAsync("user", "update", new { loginName = _p + "u", name = "无部门", status = true })));
            Assert.Equal("0", await CodeAsync(await NoticeAsync("user", "insert", new { loginName = _p + "w", name = "只有职位", status = true, position = new { positionCode = _p + "D" } })));
        }

        [Fact]
        public async Task TeamUsersAreUpdatedAndTheirLockFollowsTheStatus()
        {
            await DepartmentAndUserAsync();

            var locked = await _client.PostAsJsonAsync("/api/custom-third/upadate-team-user", new { loginName = _p + "u", name = "团队用户", userCode = _p + "U", status = false, department = new { departmentCode = _p + "D", main = true } });
            Assert.Equal("true", await locked.Content.ReadAsStringAsync());
            Assert.Equal(new[] { "1" }, await StatusAsync());
            Assert.Equal(new[] { "团队用户" }, await DockingFactory.RowsAsync("select user_name from org_user where user_account = @p0", _p + "u"));

            await _client.PostAsJsonAsync("/api/custom-third/upadate-team-user", new { loginName = _p + "u", name = "团队用户", userCode = _p + "U", status = true, department = new { departmentCode = _p + "D", main = true } });
            Assert.Equal(new[] { "0" }, await StatusAsync());
            Assert.Equal("D5001", await CodeAsync(await _client.PostAsJsonAsync("/api/custom-third/upadate-team-user", new { loginName = _p + "u", name = "团队用户", status = true })));
        }

        [Fact]
        public async Task ADisabledDepartmentLogsOffItsUsers()
        {
            await DepartmentAndUserAsync();

            var changed = await _client.PutAsJsonAsync("/api/custom-third/department?isthrow=1", new { departmentCode = _p + "D", departmentName = "停用部", parentCode = "ROOT", status = false });

            Assert.Equal("true", await changed.Content.ReadAsStringAsync());
            Assert.Equal(new[] { "停用部" }, await DockingFactory.RowsAsync("select name from org_department where code = @p0", _p + "D"));
            Assert.Equal(new[] { "1" }, await StatusAsync());
        }

        [Fact]
        public async Task NetAccountsAreLockedUnlockedAndDisabledThroughTheEcmThirdPartyInterface()
        {
            await DepartmentAndUserAsync();

            async Task<string> ActAsync(object body) => await (await _client.PostAsJsonAsync("/api/custom-third/disable-and-lock-net-account?isthrow=", body)).Content.ReadAsStringAsync();

            Assert.Equal("true", await ActAsync(new { code = _p + "D", accLocked = "1" }));
            Assert.Equal(new[] { "2" }, await StatusAsync());
            Assert.Equal(new[] { _p + "D" }, await DockingFactory.RowsAsync("select third_part_id from org_department where code = @p0", _p + "D"));
            Assert.Equal("true", await ActAsync(new { code = _p + "D", accLocked = "1" }));
            Assert.Equal(new[] { "0" }, await StatusAsync());
            Assert.Equal("true", await ActAsync(new { code = _p + "D" }));
            Assert.Equal(new[] { "1" }, await StatusAsync());
        }

        [Fact]
        public async Task AnUnknownDepartmentDisablesNobody()
        {
            await DepartmentAndUserAsync();
            await _client.PostAsJsonAsync("/api/custom-third/disable-and-lock-net-account?isthrow=", new { code = _p + "D" });
            await DockingFactory.SqlAsync("update org_user set user_status = 0 where user_account = @p0", _p + "u");

            await _client.PostAsJsonAsync("/api/custom-third/disable-and-lock-net-account?isthrow=", new { code = _p + "nodept" });

            Assert.Equal(new[] { "0" }, await StatusAsync());
        }

        [Fact]
        public async Task SecurityLevelsAreListedByTypeAndFoundByDegree()
        {
            await DockingFactory.SqlAsync("delete from dms_securitylevel");
            await DockingFactory.SqlAsync("insert into dms_securitylevel (security_level_name, security_level_degree, security_level_type) values ('公开', 10, 1), ('秘密', 20, 1), ('普通', 5, 0)");

            var all = JArray.Parse(await (await _client.PostAsync("/docking/api/getsecretlist?type=2", null)).Content.ReadAsStringAsync());
            var users = JArray.Parse(await (await _client.PostAsync("/docking/api/getsecretlist?type=0", null)).Content.ReadAsStringAsync());
            Assert.Equal((3, "普通"), (all.Count, (string)users.Single()["securityLevelName"]));

            var secret = await _client.GetStringAsync("/api/custom-third/security-level-id-by-security-level-degree?code=20");
            Assert.Equal((await DockingFactory.RowsAsync("select security_level_id from dms_securitylevel where security_level_degree = 20"))[0], secret);
            Assert.Equal("0", await _client.GetStringAsync("/api/custom-third/security-level-id-by-security-level-degree?code=secret"));
        }
    }
}
