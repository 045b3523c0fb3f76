using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using MySqlConnector;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quartz;
using TelteBex.Api;
using TelteBex.Core.Works;
using TelteBex.Entity;
using TelteBex.Entity.Enumerate;
using TelteBex.Extensions;
using Xunit;

namespace TelteBex.Tests
{
    /// <summary>
    /// The org-sync engine from the program's routes: setorgsyncsetting, jobRunAction, the Quartz job and BaseOrgSyncService.
    /// </summary>
    [Collection("docking")]
    public class OrgSyncTests : DockingTests
    {
        private readonly string _p = "s" + Guid.NewGuid().ToString("N").Substring(0, 6);

        public OrgSyncTests(DockingFactory factory) : base(factory)
        {
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            await DockingFactory.EnableIntegrationLoginAsync();
            await DockingFactory.SqlAsync("update org_syncconfig set config_isstart = 0");
            foreach (var table in new[] { "t_km_organ_info", "t_km_post_info", "t_km_user_role", "t_km_user_info" })
            {
                await DockingFactory.SqlAsync("delete from " + table);
            }
        }

        /// <summary>
        /// Saves the setting through its route; the answer's body.
        /// </summary>
        public static async Task<HttpResponseMessage> SaveSettingAsync(HttpClient client, object setting)
        {
            return await client.PostAsync("/docking/api/setorgsyncsetting", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["key"] = OptionType.ORGSYNCWORKKEY,
                ["data"] = JsonConvert.SerializeObject(setting)
            }));
        }

        public static object Setting(string serviceName, string orgId, int syncType = 1, object extra = null)
        {
            var setting = JObject.FromObject(new
            {
                ServiceName = serviceName, OrgId = orgId, OperatorAccount = "admin", IntegrationKey = StandInServer.IntegrationKey, EcmVersions = 5150,
                OrgsyncCron = "0 0 3 * * ?", OrgStatus = 1, IsSyncGroup = true, IsDiscrepancyDel = true, OrganizationSyncType = syncType
            });
            if (extra != null)
            {
                setting.Merge(JObject.FromObject(extra));
            }

            return setting;
        }

        /// <summary>
        /// Runs the job from jobRunAction and returns the sync messages of the service that the program logs from the run's start (开始同步) to its end.
        /// </summary>
        public static async Task<List<SyncMessageInfo>> RunJobAsync(HttpClient client, string serviceName)
        {
            ProgramLog.Messages.Clear();

            // a run of the same service that is still ending (it waits 10 s after an error) makes the new run return at once: trigger again then,
            // later than the program logs a run's first message (DockingWorks logs them on its next pass, up to 10 s on)
            var messages = new List<SyncMessageInfo>();
            var watch = Stopwatch.StartNew();
            var triggered = TimeSpan.FromSeconds(-20);
            while (watch.Elapsed < TimeSpan.FromSeconds(60))
            {
                if (messages.Count == 0 && watch.Elapsed - triggered > TimeSpan.FromSeconds(15))
                {
                    Assert.Equal("true", await client.GetStringAsync("/docking/api/jobRunAction"));
                    triggered = watch.Elapsed;
                }

                while (ProgramLog.Messages.TryDequeue(out var message))
                {
                    if (message.SyncName != serviceName || messages.Count == 0 && message.Message != "开始同步")
                    {
                        continue;
                    }

                    messages.Add(message);
                    if (message.Message.StartsWith("本次组织同步结束") || message.Message.StartsWith("组织同步出错"))
                    {
                        return messages;
                    }
                }

                await Task.Delay(100);
            }

            throw new TimeoutException(string.Join("\n", messages.Select(m => m.Message)));
        }

        private Task<List<string>> UserPositionsAsync(string account) => DockingFactory.RowsAsync(
            "select concat(p.code, ':', up.main) from org_userposition up join org_position p on p.id = up.position_id join org_user u on u.user_id = up.user_id where u.user_account = @p0",
            account);

        [Fact]
        public async Task TheThirdDatabaseIsSyncedIntoTheEcmAndResyncedAfterItChanges()
        {
            var p = _p;
            await DockingFactory.SqlAsync("insert into org_department (id, code, name, parent_id, master_position_id) values (@p0, @p0, '同步根', 'root-id', @p1)", p + "root", p + "root-pos");
            await DockingFactory.SqlAsync("insert into org_position (id, code, name, dept_id, position_type) values (@p0, @p0, '同步根', @p1, 1)", p + "root-pos", p + "root");
            await DockingFactory.SqlAsync("insert into t_km_organ_info values (@p0, '集团', ''), (@p1, '研发部', @p0), (@p2, '市场部', @p0), (@p3, '临时组', @p0)", p + "A", p + "A1", p + "A2", p + "A3");
            await DockingFactory.SqlAsync("insert into t_km_post_info values (@p0, '架构师', @p1, 1), (@p2, '停用岗', @p1, 0)", p + "P1", p + "A1", p + "P9");
            await DockingFactory.SqlAsync("insert into t_km_user_role values (@p0, '评审组')", p + "R1");
            await DockingFactory.SqlAsync("insert into t_km_user_info values (@p0, @p1, '李四', 't01', '', '', '男', '', '0', @p2, '评审组'), " +
                "(@p3, @p4, '王五', 't02', '', '', '女', '', '0', @p5, ''), (@p6, @p7, '赵六', 't03', '', '', '男', '', '1', @p5, '')",
                p + "T01", p + "lisi", p + "A1", p + "T02", p + "wangwu", p + "A2", p + "T03", p + "zhaoliu");
            Assert.Equal("true", await (await SaveSettingAsync(_client, Setting("DataBaseOrgSyncServices", p + "root"))).Content.ReadAsStringAsync());

            var messages = await RunJobAsync(_client, "DataBaseOrgSyncServices");
            Assert.DoesNotContain(messages, m => m.Message.StartsWith("组织同步出错"));
            Assert.Equal(new[] { p + "A1:" + p + "A", p + "A2:" + p + "A", p + "A3:" + p + "A", p + "A:" + p + "root" },
                await DockingFactory.RowsAsync("select concat(d.code, ':', pd.code) from org_department d join org_department pd on pd.id = d.parent_id where d.code like @p0", p + "A%"));
            Assert.Equal(new[] { p + "P1" }, await DockingFactory.RowsAsync("select code from org_position where code like @p0 and position_type = 0", p + "P%"));
            Assert.Equal(new[] { p + "A1:0", p + "P1:1" }, await UserPositionsAsync(p + "lisi"));
            Assert.Equal(new[] { p + "R1" }, await DockingFactory.RowsAsync("select g.code from org_groupmember m join org_group g on g.id = m.group_id join org_user u on u.user_id = m.member_id where u.user_account = @p0", p + "lisi"));
            Assert.Empty(await DockingFactory.RowsAsync("select user_id from org_user where user_account = @p0", p + "zhaoliu"));

            await DockingFactory.SqlAsync("update t_km_organ_info set organ_name = '营销部' where organ_code = @p0", p + "A2");
            await DockingFactory.SqlAsync("delete from t_km_organ_info where organ_code = @p0", p + "A3");
            await DockingFactory.SqlAsync("update t_km_user_info set user_status = '1' where user_code = @p0", p + "T02");
            await DockingFactory.SqlAsync("update t_km_user_info set user_name = '李四四', user_organ_code = @p1 where user_code = @p0", p + "T01", p + "A2");

            messages = await RunJobAsync(_client, "DataBaseOrgSyncServices");
            Assert.DoesNotContain(messages, m => m.Message.StartsWith("组织同步出错"));
            Assert.Equal(new[] { "营销部" }, await DockingFactory.RowsAsync("select name from org_department where code = @p0", p + "A2"));
            Assert.Empty(await DockingFactory.RowsAsync("select id from org_department where code = @p0", p + "A3"));
            Assert.Equal(new[] { "1" }, await DockingFactory.RowsAsync("select user_status from org_user where user_account = @p0", p + "wangwu"));
            Assert.Equal(new[] { "李四四" }, await DockingFactory.RowsAsync("select user_name from org_user where user_account = @p0", p + "lisi"));
            Assert.Equal(new[] { p + "A2:1" }, await UserPositionsAsync(p + "lisi"));
        }

        [Fact]
        public async Task IntermediateTableModeFillsTheSyncTablesAndStartsTheEcmSync()
        {
            var p = _p;
            await DockingFactory.SqlAsync("insert into t_km_organ_info values (@p0, '集团', '')", p + "A");
            await DockingFactory.SqlAsync("insert into t_km_user_info values (@p0, @p1, '李四', 't01', '', '', '男', '', '0', @p2, '')", p + "T01", p + "lisi", p + "A");
            await SaveSettingAsync(_client, Setting("DataBaseOrgSyncServices", "ROOT", 0));

            await RunJobAsync(_client, "DataBaseOrgSyncServices");

            Assert.Equal(new[] { "集团" }, await DockingFactory.RowsAsync("select dept_name from org_syncdepartment where dept_code = @p0", p + "A"));
            Assert.Equal(new[] { p + "A" }, await DockingFactory.RowsAsync("select user_deptcode from org_syncuser where user_account = @p0", p + "lisi"));
            Assert.Equal(new[] { p + "A:1" }, await DockingFactory.RowsAsync("select concat(up_positionid, ':', up_ismain) from org_syncuserposition where up_userid = @p0", p + "T01"));
            Assert.Equal(new[] { "1" }, await DockingFactory.RowsAsync("select config_isstart from org_syncconfig where config_title = 'DataBaseOrgSyncServices'"));
            await DockingFactory.SqlAsync("update org_syncconfig set config_isstart = 0");
        }

        [Fact]
        public async Task SyncMessagesReachTheProgramLogWithErrorsAtErrorLevel()
        {
            // a setting without a schedule: the program reads it (its _sync mark) and goes on logging
            var unscheduled = Setting("DataBaseOrgSyncServices", "ROOT", extra: new { OrgsyncCron = "" });
            await SaveSettingAsync(_client, unscheduled);
            var read = Stopwatch.StartNew();
            while (_factory.Services.GetRequiredService<IMemoryCache>().Get("DataBaseOrgSyncServices_sync")?.ToString() != Cryptography.Md5Encrypt(JsonConvert.SerializeObject(unscheduled), true)
                && read.Elapsed < TimeSpan.FromSeconds(15))
            {
                await Task.Delay(100);
            }

            ProgramLog.Messages.Clear();
            "同步完成".SyncMessageAppend("OrgSyncTests");
            "同步失败".SyncMessageAppend("OrgSyncTests", true);

            var logged = new List<SyncMessageInfo>();
            var watch = Stopwatch.StartNew();
            while (logged.Count < 2 && watch.Elapsed < TimeSpan.FromSeconds(15))
            {
                await Task.Delay(100);
                while (ProgramLog.Messages.TryDequeue(out var message))
                {
                    if (message.SyncName == "OrgSyncTests")
                    {
                        logged.Add(message);
                    }
                }
            }

            Assert.Equal(new[] { "同步完成:False", "同步失败:True" }, logged.Select(m => m.Message + ":" + m.IsError));
        }

        [Fact]
        public async Task StoppingTheJobLeavesTheSchedulerRunningAndStartResumesIt()
        {
            var quartz = _factory.Services.GetRequiredService<QuartzHelper>();
            var scheduler = await _factory.Services.GetRequiredService<ISchedulerFactory>().GetScheduler();
            var trigger = new TriggerKey("OrgSyncWorkJob", "trigger");
            await quartz.TriggerAction("OrgSyncWorkJob", "group", JobAction.create);

            Assert.True((bool)await quartz.TriggerAction("OrgSyncWorkJob", "group", JobAction.STOP));
            Assert.Equal((false, TriggerState.Paused), (scheduler.IsShutdown, await scheduler.GetTriggerState(trigger)));
            Assert.True((bool)await quartz.TriggerAction("OrgSyncWorkJob", "group", JobAction.START));
            Assert.Equal(TriggerState.Normal, await scheduler.GetTriggerState(trigger));
        }

        [Fact]
        public async Task TheSettingIsRefusedInTheOrderOfItsChecks()
        {
            async Task<string> CodeAsync(object setting)
            {
                var response = await SaveSettingAsync(_client, setting);
                Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
                return (string)JObject.Parse(await response.Content.ReadAsStringAsync())["code"];
            }

            Assert.Equal("G30011", await CodeAsync(Setting("DataBaseOrgSyncServices", "nowhere", extra: new { OperatorAccount = "nobody", OrgsyncCron = "bad" })));
            await DockingFactory.SqlAsync("delete from docking_appsetting where config_key = @p0", OptionType.LOGINSTRATEGYKEY);
            Assert.Equal("G80001", await CodeAsync(Setting("DataBaseOrgSyncServices", "nowhere")));
            await DockingFactory.SqlAsync("insert into docking_appsetting values (@p0, '{\"EnableValidateInteg\":true}', now())", OptionType.LOGINSTRATEGYKEY);
            Assert.Equal("G50001", await CodeAsync(Setting("DataBaseOrgSyncServices", "nowhere", extra: new { OrgsyncCron = "bad" })));
            Assert.Equal("G7003", await CodeAsync(Setting("DataBaseOrgSyncServices", "ROOT", extra: new { OrgsyncCron = "bad" })));

            Assert.Equal("true", await (await SaveSettingAsync(_client, Setting("DataBaseOrgSyncServices", "ROOT", extra: new { OrgStatus = 0 }))).Content.ReadAsStringAsync());
            var disabled = await _client.GetAsync("/docking/api/jobRunAction");
            Assert.Equal("G7002", (string)JObject.Parse(await disabled.Content.ReadAsStringAsync())["code"]);
        }
    }
}
