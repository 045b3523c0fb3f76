using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using MySqlConnector;
using Newtonsoft.Json;
using TelteBex.Entity;
using Xunit;

namespace TelteBex.Tests
{
    /// <summary>
    /// Org sync from DingTalk, Feishu and WeChat Work, against their https stand-ins serving one org file.
    /// </summary>
    [Collection("docking")]
    public class ImOrgSyncTests : DockingTests
    {
        private readonly int _base = new Random().Next(1000, 9999) * 1000;

        public ImOrgSyncTests(DockingFactory factory) : base(factory)
        {
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            await DockingFactory.EnableIntegrationLoginAsync();
        }

        private string D(int n) => (_base + n).ToString();

        /// <summary>
        /// 总部 (top) > 研发部 > 测试组; Zhang San in 研发部 and 测试组, Li Si in 测试组.
        /// </summary>
        private void WriteOrg()
        {
            File.WriteAllText(StandInServer.OrgFile, JsonConvert.SerializeObject(new
            {
                appKey = "im-key",
                appSecret = "im-secret",
                departments = new[] { new { id = D(1), name = "总部", parentId = "0" }, new { id = D(2), name = "研发部", parentId = D(1) }, new { id = D(3), name = "测试组", parentId = D(2) } },
                users = new[]
                {
                    new { id = "Zhang" + _base, name = "张三", mobile = "1" + _base + "1", gender = 1, departments = new[] { D(2), D(3) } },
                    new { id = "li" + _base, name = "李四", mobile = "1" + _base + "2", gender = 2, departments = new[] { D(3) } }
                }
            }));
        }

        private async Task<List<SyncMessageInfo>> SyncAsync(string serviceName, string appKey = "im-key")
        {
            WriteOrg();
            await OrgSyncTests.SaveSettingAsync(_client, OrgSyncTests.Setting(serviceName, "ROOT", extra: new { Appid = appKey, AppSecret = "im-secret", IsDiscrepancyDel = false }));
            return await OrgSyncTests.RunJobAsync(_client, serviceName);
        }

        private Task<List<string>> TreeAsync() => DockingFactory.RowsAsync(
            "select concat(d.name, '>', pd.name) from org_department d join org_department pd on pd.id = d.parent_id where d.code in (@p0, @p1, @p2)", D(1), D(2), D(3));

        private Task<List<string>> PositionsAsync(string account) => DockingFactory.RowsAsync(
            "select concat(p.name, ':', up.main) from org_userposition up join org_position p on p.id = up.position_id join org_user u on u.user_id = up.user_id where u.user_account = @p0", account);

        [Fact]
        public async Task WeChatWorkUsersKeepTheirMainAndPartTimeDepartments()
        {
            var messages = await SyncAsync("WeChatOrgSyncServices");

            Assert.DoesNotContain(messages, m => m.IsError && m.Message.StartsWith("组织同步出错"));
            Assert.Equal(new[] { "总部>总公司", "测试组>研发部", "研发部>总部" }, await TreeAsync());
            Assert.Equal(new[] { "测试组:0", "研发部:1" }, await PositionsAsync("zhang" + _base));
            Assert.Equal(new[] { "测试组:1" }, await PositionsAsync("li" + _base));
        }

        [Fact]
        public async Task FeishuDepartmentsAndUsersArePagedIntoTheEcm()
        {
            await SyncAsync("FeishuOrgSyncServices");

            Assert.Equal(new[] { "总部>总公司", "测试组>研发部", "研发部>总部" }, await TreeAsync());
            Assert.Equal(new[] { "研发部:1" }, await PositionsAsync("zhang" + _base));
            Assert.Equal(new[] { "测试组:1" }, await PositionsAsync("li" + _base));
        }

        [Fact]
        public async Task DingTalkUsersAreSyncedUnderTheirMobileAsAccount()
        {
            await SyncAsync("DingTalkOrgSyncServices");

            Assert.Equal(new[] { "总部>总公司", "测试组>研发部", "研发部>总部" }, await TreeAsync());
            Assert.Equal(new[] { "测试组:0", "研发部:1" }, await PositionsAsync("1" + _base + "1"));
        }

        [Fact]
        public async Task AWrongSecretIsReportedInTheSyncLogAndStopsTheSync()
        {
            var messages = await SyncAsync("WeChatOrgSyncServices", "wrong-key");

            Assert.Contains(messages, m => m.IsError && m.Message.StartsWith("组织同步出错") && m.Message.Contains("企业微信获取token信息出错"));
            Assert.Contains("\"orgStatus\":0", await _client.GetStringAsync("/docking/api/getorgsyncsetting?key=" + OptionType.ORGSYNCWORKKEY));
            Assert.Empty(await TreeAsync());
        }
    }
}
