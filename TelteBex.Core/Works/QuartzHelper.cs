/*
 * Applies a control action to a Quartz job found through its trigger name within a job group, and
 * reports success as true or failure as false. For a create request it first schedules the sync
 * job under that name when absent; then every action uses the same lookup: list the group's job
 * keys, pick the first job owning a cron trigger named taskName, and fetch that trigger. Lookup
 * misses throw an error that the surrounding catch turns into false, as it does any scheduler
 * exception. The scheduler factory and trigger group name come from the base class.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Furion.DependencyInjection;
using Furion.FriendlyException;
using TelteBex.Api;
using TelteBex.Entity.Enumerate;
using Quartz;
using Quartz.Impl.Matchers;
using Quartz.Impl.Triggers;

namespace TelteBex.Core.Works
{
    /// <summary>
    /// 增强操作帮助类
    /// </summary>
    public class QuartzHelper : DockingWorks, ITransient
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="schedulerFactory"></param>
        public QuartzHelper(ISchedulerFactory schedulerFactory) : base(schedulerFactory)
        {
        }

        /// <summary>
        /// 执行作业动作（暂停、开启、移除、修改作业任务）
        /// </summary>
        /// <param name="taskName"></param>
        /// <param name="groupName"></param>
        /// <param name="action"></param>
        public async Task<object> TriggerAction(string taskName, string groupName, JobAction action)
        {
            // Every failure, including the D7002 errors thrown below, ends in the catch and
            // returns false, so callers never see the error code itself.
            try
            {
                var scheduler = await _schedulerFactory.GetScheduler();
                // The new job is keyed by taskName and groupName, and its trigger by taskName in
                // the shared trigger group, so the lookup below finds it. The cron expression
                // fires at second 0 of every tenth minute, e.g. 09:00:00, 09:10:00, 09:20:00.
                if (action == JobAction.create && !await scheduler.CheckExists(new JobKey(taskName, groupName)))
                {
                    // 作业已被移除时重新创建（周期由 DockingWorks 按设置更新）
                    await scheduler.ScheduleJob(JobBuilder.Create<OrgSyncWorkJob>().WithIdentity(taskName, groupName).Build(),
                        TriggerBuilder.Create().WithIdentity(taskName, TRIGGER_GROUP_NAME).WithCronSchedule("0 0/10 * * * ? ").Build());
                }
                // All jobs in the group; an empty group leaves nothing to act on.
                var jobKeys = scheduler.GetJobKeys(GroupMatcher<JobKey>.GroupEquals(groupName)).Result.ToList();
                if (jobKeys == null || jobKeys.Count() == 0)
                {
                    throw Oops.Oh(ErrorCodes.D7002);
                }
                // Matching is on trigger names, not job names, and the first matching job wins if
                // several jobs carry a trigger with that name.
                var jobKey = jobKeys.Where(s =>
                {
                    var triggers = scheduler.GetTriggersOfJob(s).Result;
                    return triggers.Any((x) => ((x as CronTriggerImpl).Name == taskName));
                }).FirstOrDefault();
                if (jobKey == null)
                {
                    throw Oops.Oh(ErrorCodes.D7002);
                }
                // Triggers are read again for the chosen job to get the trigger object itself,
                // whose Key and JobKey drive the actions below.
                var triggers = await scheduler.GetTriggersOfJob(jobKey);

                var trigger = triggers?.Where(x => (x as CronTriggerImpl).Name == taskName).FirstOrDefault();

                if (trigger == null)
                {
                    throw Oops.Oh(ErrorCodes.D7002);
                }

                // create matches no case, so once the trigger is found it simply returns true.
                switch (action)
                {
                    case JobAction.REMOVE:
                    case JobAction.EDIT:
                        // Pausing first stops further firings before the trigger is unscheduled
                        // and the job deleted; EDIT removes the job the same way as REMOVE.
                        await scheduler.PauseTrigger(trigger.Key);      // 暂停触发器
                        await scheduler.UnscheduleJob(trigger.Key);     // 移除触发器
                        await scheduler.DeleteJob(trigger.JobKey);      // 删除任务
                        break;
                    case JobAction.PAUSE:
                    case JobAction.START:
                    case JobAction.STOP:
                        if (action == JobAction.PAUSE)
                        {
                            await scheduler.PauseTrigger(trigger.Key);  // 暂停触发器
                        }
                        else if (action == JobAction.START)
                        {
                            await scheduler.ResumeTrigger(trigger.Key); // 恢复任务
                        }
                        else
                        {
                            // STOP pauses the whole job, meaning all its triggers, while PAUSE and
                            // START act only on this one trigger.
                            await scheduler.PauseJob(trigger.JobKey);   // 停止该任务（START 恢复）
                        }
                        break;
                    case JobAction.RUNONLY:
                        // Fires the job once right away without changing its schedule.
                        await scheduler.TriggerJob(jobKey);
                        break;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
