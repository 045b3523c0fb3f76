/*
 * Create, update and remove endpoints for user groups, wired like the department and position
 * services: an organization-sync SDK service is built from the stored SDK sync setting, and each
 * action throws Unrecognized when that setting is missing. User groups have no parent, so each
 * action only checks the group code against local records before calling the SDK. It maps an
 * unsuccessful SDK result to a friendly exception with the SDK's Result and Message.
 */
using Furion.DependencyInjection;
using Furion.DynamicApiController;
using Furion.FriendlyException;
using TelteBex.Api;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Core;
using TelteBex.Core.Orgsync.EcmService;
using TelteBex.Data;
using TelteBex.Entity;
using TelteBex.WebApi.Services.EcmUserGroup.Dto;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace TelteBex.WebApi.Services.EcmUserGroup
{
    [ApiDescriptionSettings("ECM组织同步", GroupName = "EcmOrganization")]
    public class EcmUserGroupAppService : IDynamicApiController, ITransient
    {
        private readonly IHttpContextAccessor _httpContext;
        private readonly OrganizationSyncSdkService _organizationSdkService;
        private readonly UserGroupService _userGroupService;

        /// <summary>
        /// 构造函数
        /// </summary>
        public EcmUserGroupAppService(IHttpContextAccessor httpContext, AuthenticationService authenticationService, UserService userService, UserGroupService userGroupService, IDockingHttpClient dockingHttpClient, SyncOrganizationProvider syncOrganizationProvider, IMemoryCache memoryCache, AppSettinsService appSettinsService)
        {
            _httpContext = httpContext;
            // Waits synchronously on the settings lookup; a null row leaves the SDK service unset.
            var result = appSettinsService.GetAppStingsByKeyAsync(OptionType.SDKORGSYNCWORKKEY).Result;
            if (result != null)
            {
                var sdkSetting = JsonConvert.DeserializeObject<SdkSyncSetting>(result.ConfigJson);
                // The SDK service receives the deserialized settings plus the injected
                // authentication, docking HTTP client, user service and memory cache.
                _organizationSdkService = new OrganizationSyncSdkService(sdkSetting, authenticationService, dockingHttpClient, userService, memoryCache);

            }
            _userGroupService = userGroupService;
        }

        /// <summary>
        /// 新增用户组
        /// </summary>
        /// <returns></returns>
        [HttpPost("/docking/api/CreateUserGroup")]
        public async Task<object> CreateUserGroupAsync(UserGroupInputDto dto)
        {
            if (_organizationSdkService == null)
            {
                throw Oops.Oh(ErrorCodes.Unrecognized);
            }
            // A code that already exists locally is reported with the generic CodeRepeat error.
            if (await _userGroupService.GetUserGroupByCodeAsync(dto.Code) != null)
            {
                throw Oops.Oh(ErrorCodes.CodeRepeat, dto.Code);
            }
            // Only code, name, remark and sort are sent; create returns the Id reported by the
            // SDK.
            var result = await _organizationSdkService.CreateUserGroupAsync(new EcmUserGroupDto()
            {
                Code = dto.Code,
                Name = dto.Name,
                Remark = dto.Remark,
                Sort = dto.Sort
            });
            // An unsuccessful create maps to UserGoupSdkSyncOrganizationFail with the SDK's Result
            // and Message.
            if (!result.Success)
            {
                throw Oops.Oh(ErrorCodes.UserGoupSdkSyncOrganizationFail, result.Result, result.Message);
            }
            return result.Id;
        }

        /// <summary>
        /// 更改用户组
        /// </summary>
        /// <returns></returns>
        [HttpPost("/docking/api/UpdateUserGroup")]
        public async Task<object> UpdateUserGroupAsync(UserGroupInputDto dto)
        {
            if (_organizationSdkService == null)
            {
                throw Oops.Oh(ErrorCodes.Unrecognized);
            }
            // The variable holds the stored user group found by code; its Id identifies the group
            // to the SDK.
            var user = await _userGroupService.GetUserGroupByCodeAsync(dto.Code);
            if (user == null)
            {
                throw Oops.Oh(ErrorCodes.UserGoupCodeNotFound, dto.Code);
            }
            var result = await _organizationSdkService.ChangeUserGroupAsync(new EcmUserGroupDto()
            {
                Name = dto.Name,
                Code = dto.Code,
                Remark = dto.Remark,
                Sort = dto.Sort,
                Id = user.Id,
            });
            if (!result.Success)
            {
                throw Oops.Oh(ErrorCodes.UserGroupSdkSyncOrganizationFail, result.Result, result.Message);
            }
            // Update returns the SDK's Message.
            return result.Message;
        }

        /// <summary>
        /// 删除用户组
        /// </summary>
        /// <returns></returns>
        [HttpGet("/docking/api/RemoveUserGroup")]
        public async Task<object> RemoveUserGroupAsync(string userGroupCode)
        {
            if (_organizationSdkService == null)
            {
                throw Oops.Oh(ErrorCodes.Unrecognized);
            }
            // An unknown code throws UserGoupCodeNotFound before any SDK call.
            var user = await _userGroupService.GetUserGroupByCodeAsync(userGroupCode);
            if (user == null)
            {
                throw Oops.Oh(ErrorCodes.UserGoupCodeNotFound, userGroupCode);
            }
            // Deletion sends only the stored Id.
            var result = await _organizationSdkService.DeleteUserGroupAsync(new EcmUserGroupDto()
            {
                Id = user.Id
            });
            if (!result.Success)
            {
                throw Oops.Oh(ErrorCodes.RemoveUserGroupFail, result.Result, result.Message);
            }
            // Removal returns the SDK's Result value.
            return result.Result;
        }
    }
}
