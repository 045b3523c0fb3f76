/*
 * Quartz job that runs one organization sync through the implementation named in the
 * organization-sync setting. It parses that setting and makes sure a SyncConfig row with that
 * title exists. It stops early when the row is started or has config type 1, when the login
 * strategy lacks EnableValidateInteg, when no implementation is registered under the name, or when
 * another run holds the in-progress flag. Otherwise it runs the implementation's steps in a fixed
 * order and reports progress to the message queue that DockingWorks logs.
 */
using TelteBex.Api;
using TelteBex.Api.Orgsync;
using TelteBex.Data;
using TelteBex.Entity;
using TelteBex.Extensions;
using Furion;
using Mapster;
using MapsterMapper;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using Quartz;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelteBex.Core.Works
{
    public class OrgSyncWorkJob : IJob
    {
        public async Task Execute(IJobExecutionContext context)
        {
            "任务正在执行,请稍等......".SyncMessageAppend("任务调度中心提醒");
            AppSettinsService appSettinsService = App.GetService<AppSettinsService>();
            IMapper mapperService = App.GetService<IMapper>();
            AppStingsDto setting = await appSettinsService.GetAppStingsByKeyAsync(OptionType.ORGSYNCWORKKEY);
            if (setting == null)
            {
                // A missing setting ends this run after a 10-second wait, and the next trigger
                // tries again.
                await Task.Delay(10000);
                return;
            }
            OrgSyncSetting orgConfig = null;
            try
            {
                orgConfig = JsonConvert.DeserializeObject<OrgSyncSetting>(setting.ConfigJson);
            }
            catch (System.Exception ex)
            {
                ("解析组织同步配置出错：" + ex + ",程序将暂停20秒").SyncMessageAppend(orgConfig?.ServiceName ?? "组织同步", true);
                // orgConfig is still null when this catch runs, so the message above falls back to
                // the generic sync name. The run then pauses 20 seconds and ends.
                await Task.Delay(1000 * 20);
                return;
            }

            IMemoryCache _memoryCache = App.GetService<IMemoryCache>();
            SyncOrganizationProvider orgsyncService = App.GetService<SyncOrganizationProvider>();
            if (string.IsNullOrWhiteSpace(orgConfig?.ServiceName))
            {
                //未配置
                await Task.Delay(10000);
                return;
            }
            SyncConfig syncOrgConfig = await orgsyncService.GetSyncConfigByTitleAsync(orgConfig.ServiceName);
            if (syncOrgConfig == null)
            {
                // A first run creates a row titled with the service name: not started, sync type
                // 4, config type 0, and value JSON with AwaitTime 1 and RootDept taken from the
                // setting's OrgId. The row is read back so the rest of the run uses the stored
                // version.
                await orgsyncService.InsertSyncConfigAsync(
                    new SyncConfig
                    {
                        ConfigIsstart = 0,
                        ConfigSynctype = 4,
                        ConfigTitle = orgConfig.ServiceName,
                        ConfigType = 0,
                        ConfigValuejson = JsonConvert.SerializeObject(new SyncConfigInfo
                        {
                            AwaitTime = 1,
                            RootDept = orgConfig.OrgId
                        })
                    });
                syncOrgConfig = await orgsyncService.GetSyncConfigByTitleAsync(orgConfig.ServiceName);
            }
            if (syncOrgConfig == null)
            {

                return;
            }
            if (syncOrgConfig.ConfigIsstart == 1|| syncOrgConfig.ConfigType == 1)
            {
                //只检查组织同步启用，用户同步就不检查
                return;
            }
            // The cached login strategy is removed first, so the check below reads the current
            // stored value rather than a cached copy.
            await appSettinsService.RemoveCacheByKeyAsync(OptionType.LOGINSTRATEGYKEY);
            AppStingsDto loginsetting = await appSettinsService.GetAppStingsByKeyAsync(OptionType.LOGINSTRATEGYKEY);

            //持久集成验证
            if (loginsetting == null || string.IsNullOrWhiteSpace(loginsetting.ConfigJson) || loginsetting.ConfigJson?.IndexOf("\"EnableValidateInteg\":true") == -1)
            {
                "512以上版本请在安全管理登录验证中开启持久集成".SyncMessageAppend(syncOrgConfig.ConfigTitle, true);
                // The check is a literal substring match: the JSON must contain
                // "EnableValidateInteg":true with no space after the colon.
                return;
            }
            IOrgSyncServices orgSyncServices = null;
            try
            {

                // The implementation is resolved by name through a Func<string, ITransient,
                // object> taken from the container. A null result, or one that is not an
                // IOrgSyncServices, is treated as not found.
                var _get = App.GetService<Func<string, Furion.DependencyInjection.ITransient, object>>();
                orgSyncServices = _get(orgConfig.ServiceName, null) as IOrgSyncServices;
                if (orgSyncServices == null)
                {
                    throw new System.Exception("未找到同步服务");
                }
                // A cache entry keyed by the bare service name marks a run in progress. This check
                // sits outside the try whose finally clears the flag, so a skipped run leaves the
                // other run's flag in place.
                if (_memoryCache.TryGetValue(orgConfig.ServiceName, out string isonsync))
                {
                    //同步中
                    await Task.Delay(10000);
                    return;
                }
            }
            catch (System.Exception ex)
            {
                (string.Format("组织同步出错，“{0}”找不到这个实现，检查自定义服务名：{1}", orgConfig.ServiceName, ex)).SyncMessageAppend(orgConfig.ServiceName, true);
                await Task.Delay(10000);
                return;
            }
            try
            {
                var sycdto = mapperService.Map<SyncConfigDto>(syncOrgConfig);
                // The flag is set before any step runs. Its one-day expiry limits how long a
                // leftover flag can block later runs.
                _memoryCache.Set(orgConfig.ServiceName,
                    "isStart", System.DateTime.Now.AddDays(1));
                "开始同步".SyncMessageAppend(orgConfig.ServiceName);
                // Each step is awaited in turn, ending with ActionSyncAsync. An exception in any
                // step skips the remaining ones.
                await orgSyncServices.OrgSyncStart(sycdto, orgConfig);
                "开始初始化".SyncMessageAppend(orgConfig.ServiceName);
                await orgSyncServices.OrgSyncInit();
                "开始获取第三方部门".SyncMessageAppend(orgConfig.ServiceName);
                await orgSyncServices.GetDepartment();
                await orgSyncServices.GetPosition();
                // Groups are fetched only when IsSyncGroup is true; a null value counts as false.
                if (orgConfig.IsSyncGroup.GetValueOrDefault())
                {
                    "开始获取第三方用户组".SyncMessageAppend(orgConfig.ServiceName);
                    await orgSyncServices.GetUserGroup();

                }
                "开始获取第三方用户".SyncMessageAppend(orgConfig.ServiceName);
                await orgSyncServices.GetUser();
                await orgSyncServices.GetUserPosition();
                "开始同步到ECM系统".SyncMessageAppend(orgConfig.ServiceName);
                await orgSyncServices.ActionSyncAsync();
                "本次组织同步结束！！！！！！！".SyncMessageAppend(orgConfig.ServiceName);
               
            }
            catch (System.Exception ex)
            {
                (string.Format("组织同步出错：{0} \r\n 强制关闭组织同步，请手动在后台启动!!!!!!!!!!!!", ex)).SyncMessageAppend(orgConfig.ServiceName, true);
                // A failing step turns sync off by saving the setting with OrgStatus 0.
                // DockingWorks then sees a new hash for the saved JSON and deletes the scheduled
                // job, so sync stays off until the setting is saved again.
                orgConfig.OrgStatus = 0;
                string str = JsonConvert.SerializeObject(orgConfig);
                await appSettinsService.SaveSttingAsync(OptionType.ORGSYNCWORKKEY, str);
                await Task.Delay(10000);
            }
            finally
            {
                // Clears the in-progress flag for every run that reached this try, whether the
                // steps succeeded or failed.
                _memoryCache.Remove(orgConfig.ServiceName);
                GC.Collect();
            }
        }
    }
}
