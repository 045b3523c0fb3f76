/*
 * Exposes create, change and remove endpoints for departments: each checks codes against local
 * department records, then forwards the change to an organization-sync SDK service. The
 * constructor builds that SDK service from a JSON setting stored under the SDK org-sync key. When
 * no setting exists the field stays null and every endpoint fails early with Unrecognized. Codes
 * are resolved to stored records first, so the SDK receives internal IDs, and an unsuccessful SDK
 * result becomes a friendly exception carrying the SDK's Result and Message.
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
using TelteBex.WebApi.Services.EcmDepartment.Dto;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace TelteBex.WebApi.Services.EcmDepartment
{
    /// <summary>
    /// Groups these endpoints under the ECM organization-sync API group, shared with the position
    /// and user group services.
    /// </summary>
    [ApiDescriptionSettings("ECM组织同步", GroupName = "EcmOrganization")]
    public class EcmDepartmentAppService : IDynamicApiController, ITransient
    {
        private readonly IHttpContextAccessor _httpContext;
        private readonly OrganizationSyncSdkService _organizationSdkService;
        private readonly DepartmentService _departmentService;

        /// <summary>
        /// 构造函数
        /// </summary>
        public EcmDepartmentAppService(IHttpContextAccessor httpContext, AuthenticationService authenticationService, UserService userService, DepartmentService departmentService, IDockingHttpClient dockingHttpClient, SyncOrganizationProvider syncOrganizationProvider, IMemoryCache memoryCache, AppSettinsService appSettinsService)
        {
            _httpContext = httpContext;
            var result = appSettinsService.GetAppStingsByKeyAsync(OptionType.SDKORGSYNCWORKKEY).Result;
            if (result != null)
            {
                // The stored ConfigJson is deserialized into the SDK settings, which the SDK
                // service is constructed with alongside the injected authentication, docking HTTP,
                // user and cache services.
                var sdkSetting = JsonConvert.DeserializeObject<SdkSyncSetting>(result.ConfigJson);
                _organizationSdkService = new OrganizationSyncSdkService(sdkSetting, authenticationService, dockingHttpClient, userService, memoryCache);

            }
            _departmentService = departmentService;
        }

        /// <summary>
        /// 新增部门
        /// </summary>
        /// <returns></returns>
        [HttpPost("/docking/api/CreateDepartment")]
        public async Task<object> CreateDepartmentAsync(DepartemntInputDto dto)
        {
            if (_organizationSdkService == null)
            {
                throw Oops.Oh(ErrorCodes.Unrecognized);
            }
            // Rejects a code that already exists locally, so duplicates are caught before any SDK
            // call.
            if (await _departmentService.GetDepartmentByCodeAsync(dto.Code) != null)
            {
                throw Oops.Oh(ErrorCodes.DeparmentCodeRepeat, dto.Code);
            }

            // The parent is resolved from its code; a blank or whitespace ParentCode places the
            // new department under the top department, while a non-blank code that matches nothing
            // is an error.
            EcmDepartmentDto parentInfo = null;
            if (!string.IsNullOrWhiteSpace(dto.ParentCode))
            {
                parentInfo = await _departmentService.GetDepartmentByCodeAsync(dto.ParentCode);
                if (parentInfo == null)
                {
                    throw Oops.Oh(ErrorCodes.ParentDepartmentCodeNotFound, dto.ParentCode);
                }
            }
            else
            {
                parentInfo = await _departmentService.GetTopDepartmentAsync();
            }

            // The SDK receives the parent's internal ID rather than its code, and the creation
            // time comes from the local server clock.
            var result = await _organizationSdkService.CreateDepartmentAsync(new StorageDepartmentDto()
            {
                Code = dto.Code,
                CreateTime = DateTime.Now,
                Name = dto.Name,
                ParentId = parentInfo.ID,
                Remark = dto.Remark,
                Sort = dto.Sort,
                ThirdPartId = dto.ThirdPartId,
            });
            // A failed SDK call surfaces as a friendly exception whose arguments are the SDK's
            // Result and Message.
            if (!result.Success)
            {
                throw Oops.Oh(ErrorCodes.CreateDepartmentFail, result.Result, result.Message);
            }
            // On success the caller gets the Id reported by the SDK for the new department.
            return result.Id;
        }

        /// <summary>
        /// 更改部门
        /// </summary>
        /// <returns></returns>
        [HttpPost("/docking/api/changedepartment")]
        public async Task<object> ChangeDepartmentAsync(DepartemntInputDto dto)
        {
            if (_organizationSdkService == null)
            {
                throw Oops.Oh(ErrorCodes.Unrecognized);
            }
            // The department must already exist; its stored IdentityId is carried into the update.
            var department = await _departmentService.GetDepartmentByCodeAsync(dto.Code);
            if (department == null)
            {
                throw Oops.Oh(ErrorCodes.DeparmentCodeNotFound, dto.Code);
            }

            // Same parent rule as creation: a blank ParentCode moves the department under the top
            // department.
            EcmDepartmentDto parentInfo = null;
            if (!string.IsNullOrWhiteSpace(dto.ParentCode))
            {
                parentInfo = await _departmentService.GetDepartmentByCodeAsync(dto.ParentCode);
                if (parentInfo == null)
                {
                    throw Oops.Oh(ErrorCodes.ParentDepartmentCodeNotFound, dto.ParentCode);
                }
            }
            else
            {
                parentInfo = await _departmentService.GetTopDepartmentAsync();
            }

            // The resolved parent record is passed alongside the update DTO as well as through its
            // ID.
            var result = await _organizationSdkService.ChangeDepartmentAsync(new EcmDepartmentDto()
            {
                Name = dto.Name,
                ParentId = parentInfo.ID,
                Code = dto.Code,
                Remark = dto.Remark,
                Sort = dto.Sort,
                IdentityId = department.IdentityId
            }, parentInfo);
            if (!result.Success)
            {
                throw Oops.Oh(ErrorCodes.ChangeDepartmentFail, result.Result, result.Message);
            }
            // Update returns the SDK's Message, whereas create returns the Id and removal returns
            // the Result.
            return result.Message;
        }

        /// <summary>
        /// 删除部门
        /// </summary>
        /// <returns></returns>
        [HttpGet("/docking/api/RemoveDepartment")]
        public async Task<object> RemoveDepartmentAsync(string deptCode)
        {
            if (_organizationSdkService == null)
            {
                throw Oops.Oh(ErrorCodes.Unrecognized);
            }
            var department = await _departmentService.GetDepartmentByCodeAsync(deptCode);
            if (department == null)
            {
                throw Oops.Oh(ErrorCodes.DeparmentCodeNotFound, deptCode);
            }
            var result = await _organizationSdkService.DeleteDepartmentAsync(new EcmDepartmentDto()
            {
                ID = department.ID
            });
            if (!result.Success)
            {
                throw Oops.Oh(ErrorCodes.RemoveDepartmentFail, result.Result, result.Message);
            }
            return result.Result;
        }
    }
}
