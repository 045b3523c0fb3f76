using TelteBex.Api.DockingHttpClient;
using TelteBex.Data;
using TelteBex.Entity;
using Furion;
using Microsoft.Extensions.Caching.Memory;

namespace TelteBex.Core.Orgsync.EcmService
{
    /// <summary>
    /// 按 SDKORGSYNCWORKKEY 设置调用 ECM 组织接口（供组织接口和自定义接口使用）
    /// </summary>
    public class OrganizationSyncSdkService : OrganizationSdkService
    {
        public OrganizationSyncSdkService(SdkSyncSetting sdkSyncSetting, AuthenticationService authenticationService, IDockingHttpClient dockingHttpClient,
            UserService userService, IMemoryCache memoryCache)
            : base(OrganizationSyncType.EcmSdk, authenticationService, sdkSyncSetting, userService, dockingHttpClient,
                  App.GetService<SyncOrganizationProvider>(), userService.GetEcmUserInfoByAccountAsync(sdkSyncSetting.OperatorAccount).Result,
                  AuthenticationService.EcmBaseUrl(null))
        {
        }
    }
}
