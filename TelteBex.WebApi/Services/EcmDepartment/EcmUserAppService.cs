/*
 * Exposes HTTP endpoints under /docking/api that create, change, log off and activate users in the
 * ECM organization, using business keys such as account, code, email, mobile, and department,
 * position and group codes. Each endpoint first checks that the SDK sync service could be built
 * from stored configuration. It then resolves every code through the local services and throws a
 * coded friendly exception on the first unknown or conflicting value. Only after that does it hand
 * the assembled user, position list and group id string to OrganizationSyncSdkService. Create and
 * change build their position lists by the same rules, and activation rebuilds part-time positions
 * from stored user-position records.
 */
using Furion.DependencyInjection;
using Furion.DynamicApiController;
using Furion.FriendlyException;
using TelteBex.Api;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Core;
using TelteBex.Core.Orgsync.EcmService;
using TelteBex.Entity;
using TelteBex.WebApi.Services.EcmDepartment.Dto;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelteBex.Data;

namespace TelteBex.WebApi.Services.EcmDepartment
{

    /// <summary>
    /// Furion turns each public method of an IDynamicApiController into an endpoint, listed under
    /// the EcmOrganization group. ITransient gives a new instance, and so a fresh read of the sync
    /// configuration, on each resolution.
    /// </summary>
    [ApiDescriptionSettings("ECM组织同步", GroupName = "EcmOrganization")]
    public class EcmUserAppService : IDynamicApiController, ITransient, IPrivateDependency
    {
        private readonly IHttpContextAccessor _httpContext;
        /// <summary>
        /// Stays null when no sync setting is stored, and each endpoint checks for that before
        /// doing any other work.
        /// </summary>
        private readonly OrganizationSyncSdkService _organizationSdkService;
        private readonly DepartmentService _departmentService;
        private readonly PositionService _positionService;
        private readonly UserService _userService;
        private readonly UserGroupService _userGroupService;
        /// <summary>
        /// Read only by the two activate endpoints, to find the positions a user already holds.
        /// </summary>
        private readonly UserPositionDataProvirder _userPositionDataProvirder;

        /// <summary>
        /// authenticationService, dockingHttpClient and memoryCache are used only to build the SDK
        /// service. The sync setting is loaded synchronously during construction.
        /// </summary>
        public EcmUserAppService(IHttpContextAccessor httpContext,
                      AuthenticationService authenticationService,
                       UserService userService,
                       UserGroupService userGroupService,
                       DepartmentService departmentService,
                       PositionService positionService,
                        IDockingHttpClient dockingHttpClient,
                         SyncOrganizationProvider syncOrganizationProvider,
                        IMemoryCache memoryCache,
                        AppSettinsService appSettinsService,
                        UserPositionDataProvirder userPositionDataProvirder)
        {
            _httpContext = httpContext;
            //获取组织同步的配置
            var appStingsDto = appSettinsService.GetAppStingsByKeyAsync(OptionType.SDKORGSYNCWORKKEY).Result;
            // With no stored setting, the SDK service is not created, and every endpoint then
            // fails with D7001.
            if (appStingsDto != null)
            {
                // ConfigJson holds the SdkSyncSetting as JSON, and the deserialized settings are
                // passed into the SDK service together with the shared services.
                var settin = JsonConvert.DeserializeObject<SdkSyncSetting>(appStingsDto.ConfigJson);
                _organizationSdkService = new OrganizationSyncSdkService(settin, authenticationService, dockingHttpClient, userService, memoryCache);
            }
            _departmentService = departmentService;
            _positionService = positionService;
            _userService = userService;
            _userPositionDataProvirder = userPositionDataProvirder;
            _userGroupService = userGroupService;
        }

        /// <summary>
        /// Validates the request against existing users, turns codes into department, position and
        /// group ids, builds a new EcmUserDto and creates it through the SDK. On success it returns
        /// the SDK's Id.
        /// </summary>
        [HttpPost("/docking/api/createuser")]
        public async Task<object> CreateUserAsync(UserInputDto dto)
        {
            if (_organizationSdkService == null)
            {
                throw Oops.Oh(ErrorCodes.D7001);
            }
            //用户登录名不能重复
            if (await _userService.GetEcmUserInfoByAccountAsync(dto.UserAccount) != null)
            {
                throw Oops.Oh(ErrorCodes.D5004, dto.UserAccount);
            }

            if (!string.IsNullOrWhiteSpace(dto.UserCode))
            {
                if (await _userService.GetEcmUserInfoByCodeAsync(dto.UserCode) != null)
                {
                    throw Oops.Oh(ErrorCodes.D5005, dto.UserCode);
                }
            }

            if (!string.IsNullOrWhiteSpace(dto.UserEmail))
            {
                if (await _userService.GetEcmUserInfoByEmailAsync(dto.UserEmail) != null)
                {
                    throw Oops.Oh(ErrorCodes.D5006, dto.UserEmail);
                }
            }

            if (!string.IsNullOrWhiteSpace(dto.UserMobile))
            {
                if (await _userService.GetEcmUserInfoByMobileAsync(dto.UserMobile) != null)
                {
                    throw Oops.Oh(ErrorCodes.D5007, dto.UserMobile);
                }
            }


            // Requires at least one of the two main codes. Because each lookup below throws when
            // its code is unknown, at least one of ecmDepartmentDto and ecmPositionDto is non-null
            // after the lookups.
            if ((string.IsNullOrWhiteSpace(dto.MainPositionCode) && string.IsNullOrWhiteSpace(dto.MainDepartmentCode)))
            {
                throw Oops.Oh(ErrorCodes.D5001);
            }

            //创建用户至少需要主岗位或主部门
            List<OrgPositionV2Dto> orgPositionV2Dtos = new List<OrgPositionV2Dto>();
            EcmDepartmentDto ecmDepartmentDto = null;
            if (!string.IsNullOrWhiteSpace(dto.MainDepartmentCode))
            {
                ecmDepartmentDto = await _departmentService.GetDepartmentByCodeAsync(dto.MainDepartmentCode);
                if (ecmDepartmentDto == null)
                {
                    throw Oops.Oh(ErrorCodes.D5003, dto.MainDepartmentCode);
                }
                // A main department adds its master position as the main entry.
                orgPositionV2Dtos.Add(new OrgPositionV2Dto { IsMain = true, PositionId = ecmDepartmentDto.MasterPositionId });
            }

            EcmPositionDto ecmPositionDto = null;
            if (!string.IsNullOrWhiteSpace(dto.MainPositionCode))
            {
                ecmPositionDto = await _positionService.GetPositionByCodeAsync(dto.MainPositionCode);
                if (ecmPositionDto == null)
                {
                    throw Oops.Oh(ErrorCodes.D5002, dto.MainPositionCode);
                }
                // The main position wins: the list is rebuilt, so the department's main entry is
                // dropped. For example, department D with master position P1 plus main position P2
                // leaves only P2 as the main entry.
                orgPositionV2Dtos = new List<OrgPositionV2Dto>();
                orgPositionV2Dtos.Add(new OrgPositionV2Dto { IsMain = true, PositionId = ecmPositionDto.ID });
            }


            if (dto.DepartmentCodes?.Length > 0)
            {
                foreach (var deptCode in dto.DepartmentCodes)
                {
                    if (!string.IsNullOrWhiteSpace(deptCode))
                    {
                        var dept = await _departmentService.GetDepartmentByCodeAsync(deptCode);
                        if (dept == null)
                        {
                            throw Oops.Oh(ErrorCodes.D5003, deptCode);
                        }
                        else
                        {
                            // With a main position, every listed department is added, including
                            // the main department, whose entry was just dropped. With only a main
                            // department, repeating its code is skipped so its master position is
                            // not added twice. Codes are compared only against the main
                            // department, so a code repeated within DepartmentCodes adds one entry
                            // per repeat.
                            if (ecmPositionDto != null || ecmDepartmentDto?.Code != deptCode)
                            {
                                orgPositionV2Dtos.Add(new OrgPositionV2Dto { IsMain = false, PositionId = dept.MasterPositionId });
                            }

                        }
                    }
                }
            }

            if (dto.PositionCodes?.Length > 0)
            {
                // The loop variable holds position codes here. Unknown codes throw D5002.
                foreach (var deptCode in dto.PositionCodes)
                {
                    if (!string.IsNullOrWhiteSpace(deptCode))
                    {
                        var dept = await _positionService.GetPositionByCodeAsync(deptCode);
                        if (dept == null)
                        {
                            throw Oops.Oh(ErrorCodes.D5002, deptCode);
                        }
                        else
                        {
                            // A code equal to the main position is skipped. With no main position,
                            // ecmPositionDto?.Code is null, so every non-blank code is added.
                            if (ecmPositionDto?.Code != deptCode)
                            {
                                orgPositionV2Dtos.Add(new OrgPositionV2Dto { IsMain = false, PositionId = dept.ID });
                            }
                        }
                    }
                }
            }
            // Ends as a comma-separated id list. For example, groups with ids 12 and 15 build
            // "12,15," and the trim leaves "12,15". If there are no codes or only blank codes, it
            // stays empty.
            var groupIdList = "";
            if (dto.UserGroupCodes?.Length > 0)
            {
                foreach (var deptCode in dto.UserGroupCodes)
                {
                    if (!string.IsNullOrWhiteSpace(deptCode))
                    {
                        var userGroup = await _userGroupService.GetUserGroupByCodeAsync(deptCode);
                        if (userGroup == null)
                        {
                            // Any unknown group code stops the whole request before the SDK is
                            // called.
                            throw Oops.Oh(ErrorCodes.D6001, deptCode);
                        }
                        groupIdList += userGroup.Id + ",";
                    }
                }
                groupIdList = groupIdList.TrimEnd(',');
            }

            // UserMaindid and UserMainpid come from the main position's department and id when a
            // main position was given. Otherwise they come from the main department's ID and
            // master position, which is non-null here because of the earlier checks.
            EcmUserDto ecmUserDto = new EcmUserDto
            {
                UserAccount = dto.UserAccount,
                UserEmail = dto.UserEmail,
                UserMobile = dto.UserMobile,
                UserCode = dto.UserCode,
                UserName = dto.UserName,
                UserThirdPartId = dto.UserThirdPartId,
                UserMaindid = ecmPositionDto == null ? ecmDepartmentDto.ID : ecmPositionDto.DeptId,
                UserMainpid = ecmPositionDto == null ? ecmDepartmentDto.MasterPositionId : ecmPositionDto.ID,
                UserRemark = dto.UserRemark,
                UserGender = dto.UserGender,
                UserOrigin = 4,
                UserTelephone = dto.UserTelephone,
                UserBirthday = dto.UserBirthday,
                UserFax = dto.UserFax,
                UserSigned = 0,
            };

            // On failure, D5008 is thrown with the SDK's Result and Message as arguments.
            var ret = await _organizationSdkService.CreateUsersAsync(ecmUserDto, orgPositionV2Dtos, groupIdList);
            if (!ret.Success)
            {
                throw Oops.Oh(ErrorCodes.D5008, ret.Result, ret.Message);
            }
            return ret.Id;
        }


        /// <summary>
        /// Looks up the existing user by UserAccount, which is the key and is never changed. It
        /// then applies the same checks and position-list rules as creation, overwrites the user's
        /// fields and sends the change through the SDK. On success it returns the SDK's Message.
        /// </summary>
        [HttpPost("/docking/api/changeuser")]
        public async Task<object> ChangeUserAsync(UserInputDto dto)
        {
            if (_organizationSdkService == null)
            {
                throw Oops.Oh(ErrorCodes.D7001);
            }
            var ecmUserDto = await _userService.GetEcmUserInfoByAccountAsync(dto.UserAccount);
            if (ecmUserDto == null)
            {
                // An unknown account is rejected with D5010 rather than creating a user.
                throw Oops.Oh(ErrorCodes.D5010, dto.UserAccount);
            }
            if (!string.IsNullOrWhiteSpace(dto.UserCode))
            {
                var ecmUserDto2 = await _userService.GetEcmUserInfoByCodeAsync(dto.UserCode);
                // A code, email or mobile counts as a clash only when it belongs to a different
                // account, so a user may resend their own values.
                if (ecmUserDto2 != null && ecmUserDto2.UserAccount != ecmUserDto.UserAccount)
                {
                    throw Oops.Oh(ErrorCodes.D5005, dto.UserCode);
                }
            }

            if (!string.IsNullOrWhiteSpace(dto.UserEmail))
            {
                var ecmUserDto3 = await _userService.GetEcmUserInfoByEmailAsync(dto.UserEmail);
                if (ecmUserDto3 != null && ecmUserDto.UserAccount != ecmUserDto3.UserAccount)
                {
                    throw Oops.Oh(ErrorCodes.D5006, dto.UserEmail);
                }
            }

            if (!string.IsNullOrWhiteSpace(dto.UserMobile))
            {
                var ecmUserDto4 = await _userService.GetEcmUserInfoByMobileAsync(dto.UserMobile);
                if (ecmUserDto4 != null && ecmUserDto4.UserAccount != ecmUserDto.UserAccount)
                {
                    throw Oops.Oh(ErrorCodes.D5007, dto.UserMobile);
                }
            }

            if ((string.IsNullOrWhiteSpace(dto.MainPositionCode) && string.IsNullOrWhiteSpace(dto.MainDepartmentCode)))
            {
                throw Oops.Oh(ErrorCodes.D5001);
            }


            EcmDepartmentDto ecmDepartmentDto = null;

            //用户至少需要主岗位或主部门
            List<OrgPositionV2Dto> orgPositionV2Dtos = new List<OrgPositionV2Dto>();
            // From here to the group string, the steps match creation: a main position replaces
            // the department's main entry, and the main department or position code is skipped
            // among the part-time codes.
            if (!string.IsNullOrWhiteSpace(dto.MainDepartmentCode))
            {
                ecmDepartmentDto = await _departmentService.GetDepartmentByCodeAsync(dto.MainDepartmentCode);
                if (ecmDepartmentDto == null)
                {
                    throw Oops.Oh(ErrorCodes.D5003, dto.MainDepartmentCode);
                }
                orgPositionV2Dtos.Add(new OrgPositionV2Dto { IsMain = true, PositionId = ecmDepartmentDto.MasterPositionId });
            }

            EcmPositionDto ecmPositionDto = null;
            if (!string.IsNullOrWhiteSpace(dto.MainPositionCode))
            {
                ecmPositionDto = await _positionService.GetPositionByCodeAsync(dto.MainPositionCode);
                if (ecmPositionDto == null)
                {
                    throw Oops.Oh(ErrorCodes.D5002, dto.MainPositionCode);
                }
                orgPositionV2Dtos = new List<OrgPositionV2Dto>();
                orgPositionV2Dtos.Add(new OrgPositionV2Dto { IsMain = true, PositionId = ecmPositionDto.ID });
            }

            if (dto.DepartmentCodes?.Length > 0)
            {
                foreach (var deptCode in dto.DepartmentCodes)
                {
                    if (!string.IsNullOrWhiteSpace(deptCode))
                    {
                        var dept = await _departmentService.GetDepartmentByCodeAsync(deptCode);
                        if (dept == null)
                        {
                            throw Oops.Oh(ErrorCodes.D5003, deptCode);
                        }
                        else
                        {
                            if (ecmPositionDto != null || ecmDepartmentDto?.Code != deptCode)
                            {
                                orgPositionV2Dtos.Add(new OrgPositionV2Dto { IsMain = false, PositionId = dept.MasterPositionId });
                            }
                        }
                    }
                }
            }

            if (dto.PositionCodes?.Length > 0)
            {
                foreach (var deptCode in dto.PositionCodes)
                {
                    if (!string.IsNullOrWhiteSpace(deptCode))
                    {
                        var dept = await _positionService.GetPositionByCodeAsync(deptCode);
                        if (dept == null)
                        {
                            throw Oops.Oh(ErrorCodes.D5002, deptCode);
                        }
                        else
                        {
                            if (ecmPositionDto?.Code != deptCode)
                            {
                                orgPositionV2Dtos.Add(new OrgPositionV2Dto { IsMain = false, PositionId = dept.ID });
                            }
                        }
                    }
                }
            }
            var groupIdList = "";
            if (dto.UserGroupCodes?.Length > 0)
            {
                foreach (var deptCode in dto.UserGroupCodes)
                {
                    if (!string.IsNullOrWhiteSpace(deptCode))
                    {
                        var userGroup = await _userGroupService.GetUserGroupByCodeAsync(deptCode);
                        if (userGroup == null)
                        {
                            throw Oops.Oh(ErrorCodes.D6001, deptCode);
                        }
                        groupIdList += userGroup.Id + ",";
                    }
                }
                groupIdList = groupIdList.TrimEnd(',');
            }

            //更改用户账户
            ecmUserDto.UserEmail = dto.UserEmail;
            ecmUserDto.UserName = dto.UserName;
            ecmUserDto.UserMobile = dto.UserMobile;
            ecmUserDto.UserRemark = dto.UserRemark;
            ecmUserDto.UserTelephone = dto.UserTelephone;
            ecmUserDto.UserThirdPartId = dto.UserThirdPartId;
            ecmUserDto.UserGender = dto.UserGender;
            ecmUserDto.UserFax = dto.UserFax;
            ecmUserDto.UserCode = dto.UserCode;
            // Chosen the same way as in creation.
            ecmUserDto.UserMaindid = ecmPositionDto == null ? ecmDepartmentDto.ID : ecmPositionDto.DeptId;
            ecmUserDto.UserMainpid = ecmPositionDto == null ? ecmDepartmentDto.MasterPositionId : ecmPositionDto.ID;

            var ret = await _organizationSdkService.ChangeUserAsync(ecmUserDto, orgPositionV2Dtos, groupIdList);
            if (!ret.Success)
            {
                // Failure uses D5009, which separates a failed change from a failed creation
                // (D5008).
                throw Oops.Oh(ErrorCodes.D5009, ret.Result, ret.Message);
            }
            return ret.Message;
        }

        /// <summary>
        /// Finds the user by code and calls the SDK's LogffUserAsync. An unknown code throws D5011,
        /// an SDK failure throws D5012, and success returns true.
        /// </summary>
        [HttpGet("/docking/api/logffuserbyusercode")]
        public async Task<object> LogffUserByUserCodeAsync(string userCode)
        {
            if (_organizationSdkService == null)
            {
                throw Oops.Oh(ErrorCodes.D7001);
            }
            var ecmUserDto = await _userService.GetEcmUserInfoByCodeAsync(userCode);
            if (ecmUserDto == null)
            {
                throw Oops.Oh(ErrorCodes.D5011, userCode);
            }
            var ret = await _organizationSdkService.LogffUserAsync(ecmUserDto);
            if (!ret.Success)
            {
                throw Oops.Oh(ErrorCodes.D5012);
            }
            return ret.Success;
        }

        /// <summary>
        /// The same as the by-code variant, except that the lookup is by account and an unknown
        /// account throws D5010.
        /// </summary>
        [HttpGet("/docking/api/logffuserbyuseraccount")]
        public async Task<object> LogffUserByUserAccountAsync(string userAccount)
        {
            if (_organizationSdkService == null)
            {
                throw Oops.Oh(ErrorCodes.D7001);
            }
            var ecmUserDto = await _userService.GetEcmUserInfoByAccountAsync(userAccount);
            if (ecmUserDto == null)
            {
                throw Oops.Oh(ErrorCodes.D5010, userAccount);
            }
            var ret = await _organizationSdkService.LogffUserAsync(ecmUserDto);
            if (!ret.Success)
            {
                throw Oops.Oh(ErrorCodes.D5012);
            }
            return ret.Success;
        }

        /// <summary>
        /// 激活通过UserCode用户
        /// </summary>
        /// <param name="userCode"></param>
        /// <returns></returns>
        [HttpGet("/docking/api/activateuserbyusercode")]
        public async Task<object> ActivateUserByUserCodeAsync(string userCode)
        {
            if (_organizationSdkService == null)
            {
                throw Oops.Oh(ErrorCodes.D7001);
            }
            var ecmUserDto = await _userService.GetEcmUserInfoByCodeAsync(userCode);
            if (ecmUserDto == null)
            {
                throw Oops.Oh(ErrorCodes.D5011, userCode);
            }
            // Reads the user's stored position links, so that activation can restore the part-time
            // positions.
            var userPositions = await _userPositionDataProvirder.GetEcmUserPositionsByUserIdAsync(ecmUserDto.UserId);

            // Only non-main positions are collected, because the main one is passed separately as
            // UserMainpid. For example, records {P1 main, P2, P3} give [P2, P3].
            var positions = userPositions.Where(w => !w.Main).Select(s => s.PositionId).ToList();
            if (positions == null || positions.Count == 0)
            {
                // With no part-time positions, the top department's master position is used
                // instead, with null turned into an empty string, so exactly one entry is sent.
                var tlpDeptm = await _departmentService.GetTopDepartmentAsync();
                positions.Add(tlpDeptm.MasterPositionId ?? "");
            }
            // The SDK receives the user id, the part-time position list and the user's existing
            // main position id.
            var ret = await _organizationSdkService.ActivateUser(ecmUserDto.UserId, positions, ecmUserDto.UserMainpid);
            if (!ret.Success)
            {
                // An activation failure reuses D5012, the same code as a failed log-off.
                throw Oops.Oh(ErrorCodes.D5012);
            }
            return ret.Success;
        }

        /// <summary>
        /// 激活通过UserAccount用户
        /// </summary>
        /// <param name="userAccount"></param>
        /// <returns></returns>
        [HttpGet("/docking/api/activateuserbyuseraccount")]
        public async Task<object> ActivateUserByUserAccountAsync(string userAccount)
        {
            if (_organizationSdkService == null)
            {
                throw Oops.Oh(ErrorCodes.D7001);
            }
            // The same as activation by code, except that the lookup is by account and an unknown
            // account throws D5010.
            var ecmUserDto = await _userService.GetEcmUserInfoByAccountAsync(userAccount);
            if (ecmUserDto == null)
            {
                throw Oops.Oh(ErrorCodes.D5010, userAccount);
            }

            var userPositions = await _userPositionDataProvirder.GetEcmUserPositionsByUserIdAsync(ecmUserDto.UserId);

            // Non-main positions with the top-department fallback, built the same way as in the
            // by-code variant.
            var positions = userPositions.Where(w => !w.Main).Select(s => s.PositionId).ToList();
            if (positions == null || positions.Count == 0)
            {
                var tlpDeptm = await _departmentService.GetTopDepartmentAsync();
                positions.Add(tlpDeptm.MasterPositionId ?? "");
            }
            var ret = await _organizationSdkService.ActivateUser(ecmUserDto.UserId, positions, ecmUserDto.UserMainpid);
            if (!ret.Success)
            {
                // Like the by-code variant, a failure throws D5012 and success returns true.
                throw Oops.Oh(ErrorCodes.D5012);
            }
            return ret.Success;
        }

    }

}
