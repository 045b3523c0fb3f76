/*
 * Hosted service that owns the Quartz schedule for OrgSyncWorkJob. On start it schedules the job
 * with a ten-minute cron trigger. Its loop then writes queued SyncMessageInfo entries to the log
 * and watches the organization-sync setting. When the setting's MD5 differs from the value cached
 * under the service name plus "_sync", it removes the job if sync is off, or reschedules it when a
 * cron is configured. StartAsync creates the scheduler and trigger that ExecuteAsync later reuses.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Triggers;
using System.Threading;
using System.Threading.Tasks;
using Furion;
using Microsoft.Extensions.Caching.Memory;
using Furion.DependencyInjection;
using System;
using TelteBex.Entity;
using TelteBex.Extensions;
using Newtonsoft.Json;
using TelteBex.Api;

namespace TelteBex.Core.Works
{
    public class DockingWorks : BackgroundService
    {
        /// <summary>
        /// 调度器
        /// </summary>
        public readonly ISchedulerFactory _schedulerFactory;
       

        IScheduler sched = null;//调度器实例

        public string JOB_GROUP_NAME = "group";

        public string TRIGGER_GROUP_NAME = "trigger";

        CronTriggerImpl trigger = null;

        JobDetailImpl jobDetail = new JobDetailImpl();

        public DockingWorks(ISchedulerFactory schedulerFactory) :base()
        {
            _schedulerFactory = schedulerFactory;
           
        }
        /// <summary>
        /// 开始运行
        /// </summary>
        /// <returns></returns>
        public override async Task StartAsync(CancellationToken cancellationToken)
        {
            // Blocks on the scheduler task with .Result. The same factory is asked again in
            // ExecuteAsync before rescheduling.
            sched = _schedulerFactory.GetScheduler().Result;
              
            jobDetail.Name = "OrgSyncWorkJob";
            jobDetail.Group = JOB_GROUP_NAME;
            jobDetail.JobType = typeof(OrgSyncWorkJob);
            trigger = new CronTriggerImpl("OrgSyncWorkJob", TRIGGER_GROUP_NAME);
            // Quartz cron with a leading seconds field: second 0 of every tenth minute, for
            // example 10:00:00, 10:10:00 and 10:20:00.
            trigger.CronExpressionString = "0 0/10 * * * ? ";
            await sched.ScheduleJob(jobDetail, trigger);
            // Start is skipped on a scheduler that is already shut down, though the job has still
            // been added to it.
            if (!sched.IsShutdown)
            {
                await sched.Start();
            }
            //注意 这里要调用基类方法
            await base.StartAsync(cancellationToken);
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Services are fetched once through Furion's App.GetService before the loop starts,
            // not per pass.
            AppSettinsService appSettinsService = App.GetService<AppSettinsService>();
            IMemoryCache _memoryCache = App.GetService<IMemoryCache>();
            ILogger<DockingWorks> logger = App.GetService<ILogger<DockingWorks>>();
            while (!stoppingToken.IsCancellationRequested)
            {
                // Drains every message queued so far, including those written by OrgSyncWorkJob.
                // Error messages are logged at Error level and all others at Information.
                while (ConcurrentQueueHelper<SyncMessageInfo>.ReadConcurrentQueue(out SyncMessageInfo message))
                {
                    logger.Log(message.IsError ? LogLevel.Error : LogLevel.Information, "{SyncName}：{Message}", message.SyncName, message.Message);
                }
                AppStingsDto setting = await appSettinsService.GetAppStingsByKeyAsync(OptionType.ORGSYNCWORKKEY);
                if (setting == null || string.IsNullOrWhiteSpace(setting.ConfigJson))
                {
                    "消息：未配置组织同步策略".SyncMessageAppend("组织同步");
                    await Task.Delay(2000);
                    continue;
                }
                // The MD5 of the raw JSON acts as a change marker. A later pass with identical
                // JSON waits 10 seconds and does nothing, while any edit, even whitespace, counts
                // as a change.
                string md5 = Cryptography.Md5Encrypt(setting.ConfigJson, true);
                var orgConfig = JsonConvert.DeserializeObject<OrgSyncSetting>(setting.ConfigJson);
                string syncings = _memoryCache.Get(orgConfig.ServiceName + "_sync")?.ToString() ?? "";
                if (syncings == md5)
                {
                    //当前配置未变化
                    await Task.Delay(10000);
                    continue;
                }
                // The new hash is stored before the config is acted on, so each distinct config is
                // handled once. The stored hash expires after one day.
                _memoryCache.Set(orgConfig.ServiceName + "_sync",
                        md5, System.DateTime.Now.AddDays(1));
                if(orgConfig.OrgStatus == 0)
                {
                    // Turning sync off deletes the job. Because the hash is already stored, the
                    // job is not scheduled again until a changed config with a cron expression
                    // arrives.
                    await sched.DeleteJob(jobDetail.Key);
                    "内容：未开启组织同步".SyncMessageAppend(orgConfig.ServiceName);
                    await Task.Delay(2000);
                    continue;
                }
                if (!string.IsNullOrWhiteSpace(orgConfig.OrgsyncCron))
                {
                    "消息：同步任务已启动，在任务执行前可以关闭服务、修改配置哦！".SyncMessageAppend("组织同步");
                }
                 sched = _schedulerFactory.GetScheduler().Result;
                // Rescheduling reuses the trigger built in StartAsync: the old job is deleted, the
                // trigger's cron is replaced and the pair is scheduled again. With an empty cron
                // nothing is rescheduled and the current schedule stays.
                if (trigger != null && !string.IsNullOrWhiteSpace(orgConfig.OrgsyncCron))
                {
                    CronTriggerImpl ct = trigger;
                    await sched.DeleteJob(jobDetail.Key);
                    ct.CronExpressionString = orgConfig.OrgsyncCron;
                    await sched.ScheduleJob(jobDetail, ct);
                }
            }
        }
        public override Task StopAsync(CancellationToken cancellationToken)
        {
            return base.StopAsync(cancellationToken);
        }
    }
}
