using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using MySqlConnector;
using Newtonsoft.Json;
using TelteBex.Core;
using TelteBex.Entity;
using Xunit;

namespace TelteBex.Tests
{
    /// <summary>
    /// Org sync from Seeyon, Landray and the UUMS system (HttpOrgSyncServices), against their stand-ins on one org file.
    /// </summary>
    [Collection("docking")]
    public class OaOrgSyncTests : DockingTests
    {
        private readonly string _p = "o" + Guid.NewGuid().ToString("N").Substring(0, 6);

        public OaOrgSyncTests(DockingFactory factory) : base(factory)
        {
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            await DockingFactory.EnableIntegrationLoginAsync();
            var systemSettings = "[{\"Key\":\"interfacedomain\",\"Value\":\"http://127.0.0.1\"},{\"Key\":\"clientid\",\"Value\":\"oa-key\"}," +
                "{\"Key\":\"clientsecret\",\"Value\":\"oa-secret\"},{\"Key\":\"granttype\",\"Value\":\"client_credentials\"}]";
            await _factory.Services.GetRequiredService<AppSettinsService>().SaveSttingAsync(OptionType.SYSTEMSETTINGKEY, systemSettings);
            var p = _p;
            File.WriteAllText(StandInServer.OrgFile, JsonConvert.SerializeObject(new
            {
                appKey = "oa-key",
                appSecret = "oa-secret",
                departments = new[]
                {
                    new { id = p + "E", name = "华东公司", parentId = "0" }, new { id = p + "E1", name = "研发部", parentId = p + "E" },
                    new { id = p + "E2", name = "测试组", parentId = p + "E1" }, new { id = p + "N", name = "华北公司", parentId = "0" },
                    new { id = p + "N1", name = "销售部", parentId = p + "N" }
                },
                posts = new[] { new { id = p + "P", name = "架构师", departmentId = p + "E1" } },
                users = new[]
                {
                    new { id = p + "1", account = p + "one", name = "王一", active = true, departments = new[] { p + "E1" }, posts = new[] { p + "P" } },
                    new { id = p + "2", account = p + "two", name = "王二", active = true, departments = new[] { p + "E2" }, posts = new[] { p + "P" } },
                    new { id = p + "3", account = p + "three", name = "王三", active = false, departments = new[] { p + "N1" }, posts = new string[0] }
                }
            }));
        }

        private async Task<List<SyncMessageInfo>> SyncAsync(string serviceName, string secret = "oa-secret")
        {
            await OrgSyncTests.SaveSettingAsync(_client, OrgSyncTests.Setting(serviceName, "ROOT",
                extra: new { Appid = "oa-key", AppSecret = secret, BaseUrl = "http://127.0.0.1", IsDiscrepancyDel = false }));
            return await OrgSyncTests.RunJobAsync(_client, serviceName);
        }

        private Task<List<string>> TreeAsync() => DockingFactory.RowsAsync(
            "select concat(d.name, '>', pd.name) from org_department d join org_department pd on pd.id = d.parent_id where d.code like @p0", _p + "%");

        private Task<List<string>> PositionsAsync(string account) => DockingFactory.RowsAsync(
            "select concat(p.name, ':', up.main) from org_userposition up join org_position p on p.id = up.position_id join org_user u on u.user_id = up.user_id where u.user_account = @p0",
            _p + account);

        private static readonly string[] Tree = { "华东公司>总公司", "华北公司>总公司", "测试组>研发部", "研发部>华东公司", "销售部>华北公司" };

        [Fact]
        public async Task SeeyonUnitsSubUnitsDepartmentsAndMembersReachTheEcm()
        {
            await SyncAsync("SeeyonHttpOrgSyncServices");

            Assert.Equal(Tree, await TreeAsync());
            Assert.Equal(new[] { "测试组:1" }, await PositionsAsync("two"));
            Assert.Empty(await DockingFactory.RowsAsync("select user_id from org_user where user_account = @p0", _p + "three"));
        }

        [Fact]
        public async Task SeeyonReadsTheMembersOfADepartmentPageByPage()
        {
            File.WriteAllText(StandInServer.OrgFile, JsonConvert.SerializeObject(new
            {
                appKey = "oa-key",
                appSecret = "oa-secret",
                departments = new[] { new { id = _p + "E", name = "华东公司", parentId = "0" }, new { id = _p + "E1", name = "研发部", parentId = _p + "E" } },
                users = Enumerable.Range(0, 1001).Select(i => new { id = _p + i, account = _p + "m" + i, name = "成员", active = true, departments = new[] { _p + "E1" } })
            }));

            await SyncAsync("SeeyonHttpOrgSyncServices");

            Assert.Equal(new[] { "1001" }, await DockingFactory.RowsAsync("select count(*) from org_user where user_account like @p0", _p + "m%"));
        }

        [Fact]
        public async Task LandrayGivesEveryHolderOfAPostThatPost()
        {
            await SyncAsync("LanDrayOrgSyncServices");

            Assert.Equal(Tree, await TreeAsync());
            Assert.Equal(new[] { "架构师:0", "研发部:1" }, await PositionsAsync("one"));
            Assert.Equal(new[] { "架构师:0", "测试组:1" }, await PositionsAsync("two"));
            Assert.Empty(await DockingFactory.RowsAsync("select user_id from org_user where user_account = @p0", _p + "three"));
        }

        [Fact]
        public async Task TheUumsOrgIsReadWithItsClientTokenUsersHoldTheirPostAndLeaversAreNotCreated()
        {
            await SyncAsync("HttpOrgSyncServices");

            Assert.Equal(Tree, await TreeAsync());
            Assert.Equal(new[] { "总公司" }, await DockingFactory.RowsAsync("select pp.name from org_position p join org_position pp on pp.id = p.parent_id where p.code = @p0", _p + "P"));
            Assert.Equal(new[] { "架构师:0", "研发部:1" }, await PositionsAsync("one"));
            Assert.Empty(await DockingFactory.RowsAsync("select user_id from org_user where user_account = @p0", _p + "three"));
        }

        [Fact]
        public async Task AWrongSecretIsReportedInTheSyncLog()
        {
            var seeyon = await SyncAsync("SeeyonHttpOrgSyncServices", "wrong");
            Assert.Contains(seeyon, m => m.IsError && m.Message.StartsWith("组织同步出错") && m.Message.Contains("401"));

            await _factory.Services.GetRequiredService<AppSettinsService>().SaveSttingAsync(OptionType.SYSTEMSETTINGKEY,
                "[{\"Key\":\"interfacedomain\",\"Value\":\"http://127.0.0.1\"},{\"Key\":\"clientid\",\"Value\":\"oa-key\"},{\"Key\":\"clientsecret\",\"Value\":\"wrong\"}]");
            var uums = await SyncAsync("HttpOrgSyncServices");
            Assert.Contains(uums, m => m.IsError && m.Message.StartsWith("组织同步出错") && m.Message.Contains("401"));
            Assert.Empty(await TreeAsync());
        }
    }
}
