using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using MySqlConnector;
using Newtonsoft.Json.Linq;
using TelteBex.Core;
using TelteBex.Entity;
using Xunit;

namespace TelteBex.Tests
{
    /// <summary>
    /// The EcmDepartment/EcmPosition/EcmUser/EcmUserGroup routes against the ECM stand-in.
    /// </summary>
    [Collection("docking")]
    public class OrgApiTests : DockingTests
    {
        private readonly string _code = Guid.NewGuid().ToString("N").Substring(0, 8);

        public OrgApiTests(DockingFactory factory) : base(factory)
        {
        }

        private async Task<JToken> SendAsync(HttpResponseMessage response, HttpStatusCode status = HttpStatusCode.OK)
        {
            var body = await response.Content.ReadAsStringAsync();
            Assert.True(status == response.StatusCode, body);
            return string.IsNullOrEmpty(body) ? null : response.Content.Headers.ContentType?.MediaType == "text/plain" ? new JValue(body) : JToken.Parse(body);
        }

        private Task<JToken> PostAsync(string path, object body, HttpStatusCode status = HttpStatusCode.OK) => _client.PostAsJsonAsync(path, body).ContinueWith(t => SendAsync(t.Result, status)).Unwrap();

        private Task<JToken> GetAsync(string path, HttpStatusCode status = HttpStatusCode.OK) => _client.GetAsync(path).ContinueWith(t => SendAsync(t.Result, status)).Unwrap();

        private static async Task<object> ScalarAsync(string sql, params object[] values)
        {
            await using var connection = new MySqlConnection(DockingFactory.ConnectionString);
            await connection.OpenAsync();
            await using var command = new MySqlCommand(sql, connection);
            for (var i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }

            return await command.ExecuteScalarAsync();
        }

        [Fact]
        public async Task DepartmentsAreCreatedChangedAndRemovedInTheEcm()
        {
            var id = (string)await PostAsync("/docking/api/CreateDepartment", new { Code = _code, Name = "研发部" });
            Assert.Equal("root-id", await ScalarAsync("select parent_id from org_department where id = @p0", id));
            Assert.Equal("DeparmentCodeRepeat", (string)(await PostAsync("/docking/api/CreateDepartment", new { Code = _code, Name = "x" }, HttpStatusCode.BadRequest))["code"]);
            Assert.Equal("ParentDepartmentCodeNotFound",
                (string)(await PostAsync("/docking/api/CreateDepartment", new { Code = _code + "c", Name = "x", ParentCode = "none" }, HttpStatusCode.BadRequest))["code"]);

            var child = (string)await PostAsync("/docking/api/CreateDepartment", new { Code = _code + "c", Name = "前端组", ParentCode = _code });
            Assert.Equal(id, await ScalarAsync("select parent_id from org_department where id = @p0", child));
            Assert.Equal("RemoveDepartmentFail", (string)(await GetAsync("/docking/api/RemoveDepartment?deptCode=" + _code, HttpStatusCode.BadRequest))["code"]);
            await PostAsync("/docking/api/changedepartment", new { Code = _code + "c", Name = "前端中心" });
            Assert.Equal(("前端中心", "root-id"), ((string)await ScalarAsync("select name from org_department where id = @p0", child),
                (string)await ScalarAsync("select parent_id from org_department where id = @p0", child)));

            Assert.Equal(0, (int)await GetAsync("/docking/api/RemoveDepartment?deptCode=" + _code + "c"));
            Assert.Null(await ScalarAsync("select id from org_department where id = @p0", child));
        }

        [Fact]
        public async Task AChangedDepartmentAnswersTheEcmMessageAndTakesItsSort()
        {
            var id = (string)await PostAsync("/docking/api/CreateDepartment", new { Code = _code, Name = "研发部", Sort = 3 });
            Assert.Equal("修改成功", (string)await PostAsync("/docking/api/changedepartment", new { Code = _code, Name = "研发中心", ParentCode = "ROOT", Remark = "r", Sort = 9 }));
            Assert.Equal(9, Convert.ToInt32(await ScalarAsync("select sort from org_department where id = @p0", id)));
        }

        [Fact]
        public async Task ARequestThatFailsItsValidationIsRefusedBeforeTheActionRuns()
        {
            var refused = await PostAsync("/docking/api/CreatePosition", new { Name = _code, ParentCode = "ROOT" }, HttpStatusCode.BadRequest);

            Assert.Equal("职位编号不能为空", (string)refused["Code"][0]);
            Assert.Null(await ScalarAsync("select id from org_position where name = @p0", _code));
        }

        [Fact]
        public async Task PositionsAreCreatedUnderAPositionChangedAndRemoved()
        {
            var id = (string)await PostAsync("/docking/api/CreatePosition", new { Code = _code, Name = "工程师", ParentCode = "ROOT" });
            Assert.Equal(("root-pos", "root-id"), ((string)await ScalarAsync("select parent_id from org_position where id = @p0", id),
                (string)await ScalarAsync("select dept_id from org_position where id = @p0", id)));
            Assert.Equal("PositionCodeRepeat", (string)(await PostAsync("/docking/api/CreatePosition", new { Code = _code, Name = "x", ParentCode = "ROOT" }, HttpStatusCode.BadRequest))["code"]);
            Assert.Equal("ParentPositionCodeNotFound", (string)(await PostAsync("/docking/api/CreatePosition", new { Code = _code + "x", Name = "x", ParentCode = "none" }, HttpStatusCode.BadRequest))["code"]);

            await PostAsync("/docking/api/UpdatePosition", new { Code = _code, Name = "高级工程师", ParentCode = "ROOT", Sort = 4 });
            Assert.Equal("高级工程师", await ScalarAsync("select name from org_position where id = @p0", id));

            Assert.Equal(0, (int)await GetAsync("/docking/api/RemovePosition?positionCode=" + _code));
            Assert.Equal("PositionCodeNotFound", (string)(await GetAsync("/docking/api/RemovePosition?positionCode=" + _code, HttpStatusCode.BadRequest))["code"]);
        }

        [Fact]
        public async Task UsersAreCreatedWithPositionsAndGroupsChangedLoggedOffAndActivated()
        {
            await PostAsync("/docking/api/CreateDepartment", new { Code = _code, Name = "研发部" });
            var positionId = (string)await PostAsync("/docking/api/CreatePosition", new { Code = _code + "p", Name = "工程师", ParentCode = _code });
            var groupId = (string)await PostAsync("/docking/api/CreateUserGroup", new { Code = _code + "g", Name = "评审组" });
            var account = "u" + _code;

            var userId = (string)await PostAsync("/docking/api/createuser", new
            {
                UserAccount = account, UserName = "张三", UserCode = account, MainDepartmentCode = _code, PositionCodes = new[] { _code + "p" }, UserGroupCodes = new[] { _code + "g" }
            });
            Assert.Equal(2L, await ScalarAsync("select count(*) from org_userposition where user_id = @p0", userId));
            Assert.Equal(groupId, await ScalarAsync("select group_id from org_groupmember where member_id = @p0", userId));
            Assert.Equal("D5004", (string)(await PostAsync("/docking/api/createuser", new { UserAccount = account, UserName = "张三", MainDepartmentCode = _code }, HttpStatusCode.BadRequest))["code"]);
            Assert.Equal("D5003", (string)(await PostAsync("/docking/api/createuser", new { UserAccount = account + "x", UserName = "张三", MainDepartmentCode = "none" }, HttpStatusCode.BadRequest))["code"]);

            await PostAsync("/docking/api/changeuser", new { UserAccount = account, UserName = "张三丰", UserCode = account, MainDepartmentCode = _code, MainPositionCode = _code + "p", DepartmentCodes = new[] { _code } });
            Assert.Equal(2L, await ScalarAsync("select count(*) from org_userposition where user_id = @p0", userId));
            Assert.Equal(("张三丰", positionId), ((string)await ScalarAsync("select user_name from org_user where user_id = @p0", userId),
                (string)await ScalarAsync("select user_mainpid from org_user where user_id = @p0", userId)));

            Assert.True((bool)await GetAsync("/docking/api/logffuserbyuseraccount?userAccount=" + account));
            Assert.Equal(1, await ScalarAsync("select user_status from org_user where user_id = @p0", userId));
            Assert.True((bool)await GetAsync("/docking/api/activateuserbyusercode?userCode=" + account));
            Assert.Equal(0, await ScalarAsync("select user_status from org_user where user_id = @p0", userId));
            Assert.Equal("D5011", (string)(await GetAsync("/docking/api/logffuserbyusercode?userCode=none", HttpStatusCode.BadRequest))["code"]);
        }

        [Fact]
        public async Task UserGroupsAreCreatedChangedAndRemoved()
        {
            var id = (string)await PostAsync("/docking/api/CreateUserGroup", new { Code = _code, Name = "评审组" });
            Assert.Equal("CodeRepeat", (string)(await PostAsync("/docking/api/CreateUserGroup", new { Code = _code, Name = "x" }, HttpStatusCode.BadRequest))["code"]);
            await PostAsync("/docking/api/UpdateUserGroup", new { Code = _code, Name = "评审委员会" });
            Assert.Equal("评审委员会", await ScalarAsync("select name from org_group where id = @p0", id));
            Assert.Equal(0, (int)await GetAsync("/docking/api/RemoveUserGroup?userGroupCode=" + _code));
            Assert.Null(await ScalarAsync("select id from org_group where id = @p0", id));
        }

        [Fact]
        public async Task WithoutTheSdkSettingTheRoutesRefuse()
        {
            var settings = _factory.Services.GetRequiredService<AppSettinsService>();
            await DockingFactory.SqlAsync("delete from docking_appsetting where config_key = @p0", OptionType.SDKORGSYNCWORKKEY);
            await settings.RemoveCacheByKeyAsync(OptionType.SDKORGSYNCWORKKEY);

            Assert.Equal("Unrecognized", (string)(await PostAsync("/docking/api/CreateDepartment", new { Code = _code, Name = "x" }, HttpStatusCode.BadRequest))["code"]);
            Assert.Equal("D7001", (string)(await GetAsync("/docking/api/logffuserbyuseraccount?userAccount=admin", HttpStatusCode.BadRequest))["code"]);
            await _factory.EnsureEcmAsync();
        }
    }
}
