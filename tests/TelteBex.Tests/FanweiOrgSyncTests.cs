using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TelteBex.Entity;
using Xunit;

namespace TelteBex.Tests
{
    /// <summary>
    /// Org sync from Fanwei: the HrmService SOAP client against its stand-in, and the Fanwei HR database (ecology).
    /// </summary>
    [Collection("docking")]
    public class FanweiOrgSyncTests : DockingTests
    {
        private const string Ecology = "Server=127.0.0.1;Port=3306;Database=ecology;User ID=docking;Password=docking;";
        private readonly int _id = new Random().Next(1000, 9999) * 100;

        public FanweiOrgSyncTests(DockingFactory factory) : base(factory)
        {
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            await DockingFactory.EnableIntegrationLoginAsync();
        }

        private static Task EcologyAsync(string sql, params object[] values) => DockingFactory.SqlOnAsync(Ecology, sql, values);

        private async Task<List<SyncMessageInfo>> SyncAsync(string serviceName, string baseUrl = "http://127.0.0.1")
        {
            await OrgSyncTests.SaveSettingAsync(_client, OrgSyncTests.Setting(serviceName, "ROOT", extra: new
            {
                BaseUrl = baseUrl, ThirdDataBaseConnectStr = Ecology, ThirdDatabaseType = 0, IsDiscrepancyDel = false
            }));
            return await OrgSyncTests.RunJobAsync(_client, serviceName);
        }

        [Fact]
        public async Task TheHrmServiceIsReadPageByPageOverHttpsIntoTheEcm()
        {
            var p = _id.ToString();
            File.WriteAllText(StandInServer.OrgFile, JsonConvert.SerializeObject(new
            {
                departments = new[] { new { id = p + "1", name = "泛微总部", parentId = "0" }, new { id = p + "2", name = "财务部", parentId = p + "1" } },
                users = new[] { new { id = p + "7", account = "fwapi" + p, name = "甲", active = true, departments = new[] { p + "2" } } }
            }));

            // over https: the stand-ins' https port, whose certificate this machine trusts for the mapped names
            var messages = await SyncAsync("FanweiOrgSyncServices", "https://oapi.dingtalk.com");

            Assert.DoesNotContain(messages, m => m.Message.StartsWith("组织同步出错"));
            Assert.Equal(new[] { "泛微总部>总公司", "财务部>泛微总部" },
                await DockingFactory.RowsAsync("select concat(d.name, '>', pd.name) from org_department d join org_department pd on pd.id = d.parent_id where d.code in (@p0, @p1)", p + "1", p + "2"));
            Assert.Equal(new[] { "财务部" }, await DockingFactory.RowsAsync(
                "select p.name from org_userposition up join org_position p on p.id = up.position_id join org_user u on u.user_id = up.user_id where u.user_account = @p0", "fwapi" + p));
        }

        [Fact]
        public async Task TheHrDatabaseIsSyncedLeaversAreLoggedOffAndBlankAccountsSkipped()
        {
            var i = _id;
            await EcologyAsync("insert into HrmSubCompany values (@p0, '泛微集团', 0), (@p1, '上海分部', @p0)", i + 1, i + 2);
            await EcologyAsync("insert into HrmDepartment values (@p0, 'Default', 0, @p1), (@p2, '人事部', 0, @p3), (@p4, '招聘组', @p2, @p3)", i + 10, i + 1, i + 11, i + 2, i + 12);
            await EcologyAsync("insert into HrmJobCall values (@p0, '高级职称', '')", i + 7);
            await EcologyAsync("insert into HrmResource values (@p0, @p1, '张泛', null, null, null, '1', 1, @p2, @p3), (@p4, '', '无账号', '', '', '', '0', 1, @p5, null)",
                i + 101, "fw" + i, i + 12, i + 7, i + 102, i + 11);

            var messages = await SyncAsync("FanweiDataBaseOrgSyncServices");

            Assert.Equal(new[] { "上海分部>泛微集团", "人事部>上海分部", "招聘组>人事部", "泛微集团>总公司" }, await DockingFactory.RowsAsync(
                "select concat(d.name, '>', pd.name) from org_department d join org_department pd on pd.id = d.parent_id where d.code in (@p0, @p1, @p2, @p3, @p4)",
                "com_" + (i + 1), "com_" + (i + 2), "dept_" + (i + 10), "dept_" + (i + 11), "dept_" + (i + 12)));
            Assert.Equal(new[] { "招聘组:高级职称" }, await DockingFactory.RowsAsync(
                "select concat(p.name, ':', g.name) from org_user u join org_position p on p.id = u.user_mainpid join org_groupmember m on m.member_id = u.user_id join org_group g on g.id = m.group_id where u.user_account = @p0",
                "fw" + i));
            Assert.Contains(messages, m => m.Message.Contains("用户姓名无账号,登录账号为空,不进行同步"));

            await EcologyAsync("update HrmResource set status = 5 where id = @p0", i + 101);
            await SyncAsync("FanweiDataBaseOrgSyncServices");
            Assert.Equal(new[] { "1" }, await DockingFactory.RowsAsync("select cast(user_status as char) from org_user where user_account = @p0", "fw" + i));
        }
    }
}
