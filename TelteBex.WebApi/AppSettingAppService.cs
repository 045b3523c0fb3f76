/*
 * Serves the /docking/api endpoints that read and save configuration records and control the
 * organisation-sync Quartz job. Each record is a JSON string stored under a key through
 * AppSettinsService. Most getters fetch a record by key and deserialize its ConfigJson into a
 * settings type. When no record exists they return a default object or an empty list. Most savers
 * pass the raw form string straight to SaveSttingAsync. The org-sync setter checks the operator
 * account, login strategy, org id and cron before saving, and only after a successful save does it
 * create or remove the job through QuartzHelper.
 */
using Furion.DependencyInjection;
using Furion.DynamicApiController;
using Furion.FriendlyException;
using TelteBex.Api;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Core;
using TelteBex.Core.Works;
using TelteBex.Entity;
using TelteBex.Entity.Enumerate;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using Quartz;
using Quartz.Impl.Matchers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelteBex.WebApi
{
    /// <summary>
    /// 系统设置
    /// </summary>
    [ApiDescriptionSettings(new string[] { "系统配置" }, GroupName = "EcmAppSetting")]
    public class AppSettingAppService : DockingWorks, IDynamicApiController, ITransient
    {
        // Backing store for every record this class reads or writes, for both fixed OptionType
        // keys and keys supplied by the caller.
        private readonly AppSettinsService _appSettinsService;
        private readonly UserService _userService;
        private readonly DepartmentService _departmentService;
        private readonly PositionService _positionService;

        private readonly IDockingHttpClient _dockingHttp;
        private readonly IMemoryCache _memoryCache;
        private readonly AuthenticationService _authenticationService;
        private readonly QuartzHelper _quartzHelper;

        // Together with taskName this names the Quartz job. The manual trigger, create and remove
        // calls below all pass this same pair, so they act on one job.
        private static readonly string groupName = "group";
        private static readonly string taskName = "OrgSyncWorkJob";

        /// <summary>
        /// 系统设置
        /// </summary>
        /// <param name="appSettinsService"></param>
        /// <param name="userService"></param>
        /// <param name="departmentService"></param>
        /// <param name="positionService"></param>
        /// <param name="dockingHttp"></param>
        public AppSettingAppService(AppSettinsService appSettinsService,
            UserService userService,
            DepartmentService departmentService,
            PositionService positionService,
            IDockingHttpClient dockingHttp,
            IMemoryCache memoryCache,
            AuthenticationService authenticationService,
            ISchedulerFactory schedulerFactory,
            QuartzHelper quartzHelper) : base(schedulerFactory)
        {
            // Only stores the injected services; schedulerFactory is handed to the DockingWorks
            // base constructor instead of being kept here.
            this._appSettinsService = appSettinsService;
            this._userService = userService;
            this._departmentService = departmentService;
            this._positionService = positionService;
            this._dockingHttp = dockingHttp;
            this._memoryCache = memoryCache;
            this._authenticationService = authenticationService;
            this._quartzHelper = quartzHelper;
        }

        /// <summary>
        /// 手动触发组织同步作业
        /// 这个接口要用
        /// </summary>
        [AllowAnonymous]
        [HttpGet("/docking/api/jobRunAction")]
        public async Task<object> JobRunActionAsync()
        {
            // This default is replaced when a record exists, and a missing record throws G7004, so
            // the empty setting never reaches the status check.
            OrgSyncSetting setting = new OrgSyncSetting();
            AppStingsDto record = await _appSettinsService.GetAppStingsByKeyAsync(OptionType.ORGSYNCWORKKEY);
            if (record != null)
            {
                setting = JsonConvert.DeserializeObject<OrgSyncSetting>(record.ConfigJson);
            }
            else
            {
                throw Oops.Oh(ErrorCodes.G7004);
            }
            // Status 0 is the value that makes SetOrgsyncSettingAsync remove the job, so a manual
            // run is refused with G7002 while sync is switched off.
            if (setting.OrgStatus == 0)
            {
                throw Oops.Oh(ErrorCodes.G7002);
            }
            // Returns whatever TriggerAction reports for the manual action, without wrapping it.
            return await _quartzHelper.TriggerAction(taskName, groupName, JobAction.manual);
        }

        /// <summary>
        /// 获取登录和密码策略
        /// </summary>
        [AllowAnonymous]
        [HttpGet("/docking/api/getloginandpasswordstrategy")]
        public async Task<object> GetLoginAndPasswordStrategy()
        {
            // Looks up the literal key "PasswordStrategy" rather than an OptionType constant, and
            // returns the stored JSON text as a string without parsing it.
            AppStingsDto record = await _appSettinsService.GetAppStingsByKeyAsync("PasswordStrategy");
            if (record == null)
            {
                // G30001 is thrown when nothing has been saved under this key yet.
                throw Oops.Oh(ErrorCodes.G30001);
            }
            return record.ConfigJson;
        }

        /// <summary>
        /// 获取详细设置
        /// </summary>
        [HttpGet("/docking/api/getappsettingbykey")]
        public async Task<object> GetAppSettingByKeyAsync(string key)
        {
            // Returns the DTO as stored, or null when the key has no record; there is no default
            // here.
            return await _appSettinsService.GetAppStingsByKeyAsync(key);
        }

        /// <summary>
        /// 获取系统设置
        /// </summary>
        [HttpGet("/docking/api/getsettings"), NonUnify]
        public async Task<object> GetSettings([FromQuery] int page, [FromQuery] int limit)
        {
            // Both this initial list and the null branch give an empty list, so the response then
            // carries Count 0 and an empty Data.
            List<SystemSetting> result = new List<SystemSetting>();
            AppStingsDto record = await _appSettinsService.GetAppStingsByKeyAsync(OptionType.SYSTEMSETTINGKEY);
            if (record == null)
            {
                result = new List<SystemSetting>();
            }
            else
            {
                result = JsonConvert.DeserializeObject<List<SystemSetting>>(record.ConfigJson);

            }

            // NonUnify keeps Furion from wrapping the result, so the caller gets this
            // Code/Count/Data/Msg shape directly, with Code 0.
            return new LayResult<List<SystemSetting>>()
            {
                Code = 0,
                Count = result.Count,
                Data = result,
                Msg = ""
            };

        }
        /// <summary>
        /// 保存设置
        /// </summary>
        [HttpPost("/docking/api/savesetting")]
        public async Task<object> SaveSettingAsync([FromForm] string data)
        {
            // Stores the form string unparsed; GetSettings later expects it to deserialize as a
            // list of SystemSetting.
            return await _appSettinsService.SaveSttingAsync(OptionType.SYSTEMSETTINGKEY, data);
        }

        /// <summary>
        /// 获取认证设置
        /// </summary>
        [HttpGet("/docking/api/getappsettings"), NonUnify]
        public async Task<object> GetAppSettings()
        {
            List<AppSetting> result = new List<AppSetting>();
            AppStingsDto record = await _appSettinsService.GetAppStingsByKeyAsync(OptionType.APPAIUTHECMSETTIN);
            if (record == null)
            {
                result = new List<AppSetting>();
            }
            else
            {
                // Stored text must be a JSON array, since it is read back as a list of AppSetting.
                result = JsonConvert.DeserializeObject<List<AppSetting>>(record.ConfigJson);

            }

            return new LayResult<List<AppSetting>>()
            {
                Code = 0,
                Count = result.Count,
                Data = result,
                Msg = ""
            };

        }

        /// <summary>
        /// 保存App认证
        /// </summary>
        [HttpPost("/docking/api/saveappsetting")]
        public async Task<object> SaveAppSettingAsync([FromForm] string data)
        {
            // Stored unparsed under APPAIUTHECMSETTIN, the same key GetAppSettings reads.
            return await _appSettinsService.SaveSttingAsync(OptionType.APPAIUTHECMSETTIN, data);
        }

        /// <summary>
        /// 保存即时通讯设置(飞书，企业微信)
        /// </summary>
        [HttpPost("/docking/api/saveinstantmessagingsetting")]
        public async Task<object> SaveInstantMessagingSettingAsync([FromForm] string key, [FromForm] string data)
        {
            // The caller picks the key, so one endpoint saves the settings for either messaging
            // platform.
            return await _appSettinsService.SaveSttingAsync(key, data);
        }

        /// <summary>
        /// 获取企微设置
        /// </summary>
        [HttpGet("/docking/api/getinstantmessagingsetting")]
        public async Task<object> GetFeishuSettingAsync([FromQuery] string key)
        {
            // An empty settings object is returned when the key has no record.
            InstantMessagingAuthSetting feishuSetting = new InstantMessagingAuthSetting();
            AppStingsDto record = await _appSettinsService.GetAppStingsByKeyAsync(key);
            if (record != null)
            {
                feishuSetting = JsonConvert.DeserializeObject<InstantMessagingAuthSetting>(record.ConfigJson);


            }
            return feishuSetting;
        }

        /// <summary>
        /// 企业微信认证设置
        /// </summary>
        [HttpPost("/docking/api/saveintegrationsetting")]
        public async Task<object> SaveIntegrationSettingAsync([FromForm] string key, [FromForm] string data)
        {
            return await _appSettinsService.SaveSttingAsync(key, data);
        }

        /// <summary>
        /// 获取企业微信认证设置
        /// </summary>
        [HttpGet("/docking/api/getintegrationsetting")]
        public async Task<object> GetIntegrationSettingAsync([FromQuery] string key)
        {
            // Default for a key with no record: a fresh 32-hex-digit Guid ("N" format drops the
            // hyphens) and AuthType "1". It is not saved, so each call shows a new secret until
            // the client saves one.
            IntegrationStting feishuSetting = new IntegrationStting()
            {
                Secret = Guid.NewGuid().ToString("N"),
                AuthType = "1"
            };
            AppStingsDto record = await _appSettinsService.GetAppStingsByKeyAsync(key);
            if (record != null)
            {
                feishuSetting = JsonConvert.DeserializeObject<IntegrationStting>(record.ConfigJson);
            }
            return feishuSetting;
        }

        /// <summary>
        /// 单点登录设置
        /// </summary>
        [HttpPost("/docking/api/saveloginintegrationsetting")]
        public async Task<object> SaveLoginIntegrationSettingAsync([FromForm] string key, [FromForm] string data)
        {
            return await _appSettinsService.SaveSttingAsync(key, data);
        }

        /// <summary>
        /// 单点登录设置
        /// </summary>
        [HttpGet("/docking/api/getloginintegrationsetting")]
        public async Task<object> GetLoginIntegrationSettingAsync([FromQuery] string key)
        {
            // Same default pattern as the integration getter, but with AuthType "0"; the generated
            // secret is likewise not persisted.
            LoginIntegrationSetting feishuSetting = new LoginIntegrationSetting()
            {
                Secret = Guid.NewGuid().ToString("N"),
                AuthType = "0"
            };
            AppStingsDto record = await _appSettinsService.GetAppStingsByKeyAsync(key);
            if (record != null)
            {
                feishuSetting = JsonConvert.DeserializeObject<LoginIntegrationSetting>(record.ConfigJson);

            }
            return feishuSetting;
        }

        /// <summary>
        /// 设置组织同步设置
        /// </summary>
        [HttpPost("/docking/api/setorgsyncsetting")]
        public async Task<object> SetOrgsyncSettingAsync([FromForm] string key, [FromForm] string data)
        {
            // Parsed only for validation. The original data string is what gets saved, so JSON
            // fields that OrgSyncSetting lacks are still stored.
            OrgSyncSetting orgSyncSetting = JsonConvert.DeserializeObject<OrgSyncSetting>(data);

            //验证此账号是否存在
            EcmUserDto ecmUser = await _userService.GetEcmUserInfoByAccountAsync(orgSyncSetting.OperatorAccount);
            // G30011 rejects the setting when the operator account cannot be found.
            if (ecmUser == null)
            {
                throw Oops.Oh(ErrorCodes.G30011);
            }

            //判断是否设置了密码传输
            //只有5.12.中需要判断
            if (orgSyncSetting.EcmVersions >= 5120)
            {
                // The cached entry is removed first so that the read below reflects the currently
                // stored login strategy.
                await _appSettinsService.RemoveCacheByKeyAsync(OptionType.LOGINSTRATEGYKEY);
                AppStingsDto loginstrategysetting = await _appSettinsService.GetAppStingsByKeyAsync(OptionType.LOGINSTRATEGYKEY);
                // This is a plain substring test, so the flag must appear exactly as
                // "EnableValidateInteg":true. For example, "EnableValidateInteg": true with a
                // space after the colon does not match and throws G80001, as do a missing record
                // or blank JSON.
                if (loginstrategysetting == null || string.IsNullOrWhiteSpace(loginstrategysetting.ConfigJson) || loginstrategysetting.ConfigJson.IndexOf("\"EnableValidateInteg\":true") == -1)
                {
                    throw Oops.Oh(ErrorCodes.G80001);
                }
            }
            //校验组织是否存在
            if (!string.IsNullOrWhiteSpace(orgSyncSetting.OrgId))
            {
                // OrgId is tried first as a position code. The department lookup only runs when no
                // position matches, and G50001 is thrown if neither is found.
                EcmPositionDto ecmpositionDto = await _positionService.GetPositionByCodeAsync(orgSyncSetting.OrgId);
                EcmDepartmentDto ecmDepartmentDto = null;
                if (ecmpositionDto == null)
                {
                    ecmDepartmentDto = await _departmentService.GetDepartmentByCodeAsync(orgSyncSetting.OrgId);
                }
                if (ecmDepartmentDto == null && ecmpositionDto == null)
                {
                    //没有找到这个部门
                    throw Oops.Oh(ErrorCodes.G50001);
                }
            }

            // A blank cron skips validation. Quartz cron needs a seconds field, so "0 0 2 * * ?"
            // passes while the five-field "0 2 * * *" throws G7003.
            if (!string.IsNullOrWhiteSpace(orgSyncSetting.OrgsyncCron))
            {
                if (!CronExpression.IsValidExpression(orgSyncSetting.OrgsyncCron))
                {
                    throw Oops.Oh(ErrorCodes.G7003);
                }
            }

            // Saving happens only after every check has passed, so any thrown error leaves the
            // stored setting unchanged.
            bool dataUpdate = await _appSettinsService.SaveSttingAsync(key, data);
            if (dataUpdate)
            {
                // Status 0 removes the job and 1 creates it; any other status is saved without
                // touching the job. Nothing is scheduled when the save returns false.
                switch (orgSyncSetting.OrgStatus)
                {
                    case 0:
                        await _quartzHelper.TriggerAction(taskName, groupName, JobAction.remove);
                        break;
                    case 1:
                        await _quartzHelper.TriggerAction(taskName, groupName, JobAction.create);
                        break;
                }


            }

            // The result of TriggerAction is discarded; callers only learn whether the save
            // succeeded.
            return dataUpdate;
        }

        /// <summary>
        /// 获取组织同步设置
        /// </summary>
        [HttpGet("/docking/api/getorgsyncsetting")]
        public async Task<object> GetOrgsyncSettingAsync([FromQuery] string key)
        {
            // An empty setting is returned when the key has no record, which the client sees as
            // status 0.
            OrgSyncSetting orgSyncSetting = new OrgSyncSetting();
            AppStingsDto record = await _appSettinsService.GetAppStingsByKeyAsync(key);
            if (record != null)
            {
                orgSyncSetting = JsonConvert.DeserializeObject<OrgSyncSetting>(record.ConfigJson);
            }

            return orgSyncSetting;
        }

        //直接获取认证信息，接口不需要鉴权，用于前台读取
        /// <summary>
        /// 系统登录界面获取认证信息
        /// </summary>
        [AllowAnonymous]
        [HttpGet("/docking/api/getdiyloginsetting")]
        public async Task<object> GetDiyLoginIntegrationSettingNotAuthorizeAsync()
        {
            // Always reads LOGININTEGRATIONKEY; this anonymous endpoint takes no key from the
            // caller.
            AppStingsDto record = await _appSettinsService.GetAppStingsByKeyAsync(OptionType.LOGININTEGRATIONKEY);
            if (record == null)
            {
                throw Oops.Oh(ErrorCodes.G30001);
            }
            //登录界面只需要认证方式，密钥不给匿名调用者
            return new { JsonConvert.DeserializeObject<LoginIntegrationSetting>(record.ConfigJson).AuthType };
        }

        /// <summary>
        /// 设置IP防火墙
        /// </summary>
        [HttpPost("/docking/api/setipvaildata")]
        public async Task<object> SetIpVaildataAsync([FromForm] string key, [FromForm] string data)
        {

            // Saved unparsed; GetIpVaildataAsync later reads it as an IpStrategy.
            return await _appSettinsService.SaveSttingAsync(key, data);
        }


        /// <summary>
        /// 获取IP防火墙
        /// </summary>
        [HttpGet("/docking/api/getipvaildata")]
        public async Task<object> GetIpVaildataAsync([FromQuery] string key)
        {
            AppStingsDto record = await _appSettinsService.GetAppStingsByKeyAsync(key);
            if (record == null)
            {
                // With no stored record, IP filtering is reported as disabled.
                return new IpStrategy()
                {
                    EnableIpFilter = false
                };
            }
            // A stored record is returned as saved, deserialized into IpStrategy.
            return JsonConvert.DeserializeObject<IpStrategy>(record.ConfigJson);
        }
    }
}
