/*
 * Position counterpart of the department endpoints: create, update and remove positions by code,
 * checking codes against local position records before forwarding to an organization-sync SDK
 * service built from the stored SDK sync setting. When that setting is missing the SDK field is
 * null and each action throws Unrecognized. Unlike departments, a position must name an existing
 * parent position on create and update; there is no fallback to a top-level record.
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
using TelteBex.WebApi.Services.EcmPosition.Dto;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace TelteBex.WebApi.Services.EcmPosition
{
    [ApiDescriptionSettings("ECM组织同步", GroupName = "EcmOrganization")]
    public class EcmPositionAppService : IDynamicApiController, ITransient
    {
        private readonly IHttpContextAccessor _httpContext;
        private readonly OrganizationSyncSdkService _organizationSdkService;
        private readonly PositionService _positionService;

        /// <summary>
        /// 构造函数
        /// </summary>
        public EcmPositionAppService(IHttpContextAccessor httpContext, AuthenticationService authenticationService, UserService userService, PositionService positionService, IDockingHttpClient dockingHttpClient, SyncOrganizationProvider syncOrganizationProvider, IMemoryCache memoryCache, AppSettinsService appSettinsService)
        {
            _httpContext = httpContext;
            // Waits synchronously on the async settings lookup; a missing row leaves the SDK
            // service null.
            var result = appSettinsService.GetAppStingsByKeyAsync(OptionType.SDKORGSYNCWORKKEY).Result;
            if (result != null)
            {
                var sdkSetting = JsonConvert.DeserializeObject<SdkSyncSetting>(result.ConfigJson);
                _organizationSdkService = new OrganizationSyncSdkService(sdkSetting, authenticationService, dockingHttpClient, userService, memoryCache);

            }
            _positionService = positionService;
        }

        /// <summary>
        /// 新增职位
        /// </summary>
        /// <returns></returns>
        [HttpPost("/docking/api/CreatePosition")]
        public async Task<object> CreatePositionAsync(EcmPositionInputDto dto)
        {
            if (_organizationSdkService == null)
            {
                throw Oops.Oh(ErrorCodes.Unrecognized);
            }
            // Duplicate codes are rejected locally before calling the SDK.
            if (await _positionService.GetPositionByCodeAsync(dto.Code) != null)
            {
                throw Oops.Oh(ErrorCodes.PositionCodeRepeat, dto.Code);
            }

            EcmPositionDto parentInfo = null;
            // A blank ParentCode skips the lookup and leaves parentInfo null, which falls through
            // to the same not-found error as an unknown code.
            if (!string.IsNullOrWhiteSpace(dto.ParentCode))
            {
                parentInfo = await _positionService.GetPositionByCodeAsync(dto.ParentCode);
            }

            if (parentInfo == null)
            {
                throw Oops.Oh(ErrorCodes.ParentPositionCodeNotFound, dto.ParentCode);
            }

            // The SDK gets the parent's internal ID; unlike departments, no creation time is set
            // here.
            var result = await _organizationSdkService.CreatePositionAsync(new StoragePositionDto()
            {
                Code = dto.Code,
                Name = dto.Name,
                Remark = dto.Remark,
                Sort = dto.Sort,
                ThirdPartId = dto.ThirdPartId,
                ParentId = parentInfo.ID
            });
            // Failure is reported with PositionSdkSyncOrganizationFail plus the SDK's Result and
            // Message; success returns the new Id.
            if (!result.Success)
            {
                throw Oops.Oh(ErrorCodes.PositionSdkSyncOrganizationFail, result.Result, result.Message);
            }
            return result.Id;
        }
        /// <summary>
        /// 更改职位
        /// </summary>
        /// <returns></returns>
        [HttpPost("/docking/api/UpdatePosition")]
        public async Task<object> UpdatePositionAsync(EcmPositionInputDto dto)
        {
            if (_organizationSdkService == null)
            {
                throw Oops.Oh(ErrorCodes.Unrecognized);
            }

            // The position being updated must exist; both its ID and IdentityId are sent to the
            // SDK.
            var positionInfo = await _positionService.GetPositionByCodeAsync(dto.Code);
            if (positionInfo == null)
            {
                throw Oops.Oh(ErrorCodes.PositionCodeNotFound, dto.Code);
            }

            EcmPositionDto parentInfo = null;
            if (!string.IsNullOrWhiteSpace(dto.ParentCode))
            {
                parentInfo = await _positionService.GetPositionByCodeAsync(dto.ParentCode);
            }

            // As on create, a blank or unknown ParentCode is rejected, so every update must also
            // state an existing parent.
            if (parentInfo == null)
            {
                throw Oops.Oh(ErrorCodes.ParentPositionCodeNotFound, dto.ParentCode);
            }
            var result = await _organizationSdkService.ChangePositionAsync(new EcmPositionDto()
            {
                Name = dto.Name,
                Code = dto.Code,
                Remark = dto.Remark,
                Sort = dto.Sort,
                ID = positionInfo.ID,
                IdentityId = positionInfo.IdentityId,
                ParentId = parentInfo.ID
            });
            if (!result.Success)
            {
                throw Oops.Oh(ErrorCodes.PositionSdkSyncFail, result.Result, result.Message);
            }
            // Update returns the SDK Message, while removal returns its Result.
            return result.Message;
        }

        /// <summary>
        /// 删除职位
        /// </summary>
        /// <returns></returns>
        [HttpGet("/docking/api/RemovePosition")]
        public async Task<object> RemovePositionAsync(string positionCode)
        {
            if (_organizationSdkService == null)
            {
                throw Oops.Oh(ErrorCodes.Unrecognized);
            }
            // Removal looks the position up by code and passes only the stored internal ID to the
            // SDK.
            var position = await _positionService.GetPositionByCodeAsync(positionCode);
            if (position == null)
            {
                throw Oops.Oh(ErrorCodes.PositionCodeNotFound, positionCode);
            }
            var result = await _organizationSdkService.DeletePositionAsync(new EcmPositionDto()
            {
                ID = position.ID
            });
            // Failures throw RemovePositionFail with the SDK's Result and Message.
            if (!result.Success)
            {
                throw Oops.Oh(ErrorCodes.RemovePositionFail, result.Result, result.Message);
            }
            return result.Result;
        }
    }
}
