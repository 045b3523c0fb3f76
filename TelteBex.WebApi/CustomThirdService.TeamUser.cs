/*
 * Updates an existing user account from a third-party user record. It resolves the main department
 * and position into a list of position assignments and copies the profile fields onto the user
 * looked up by login name. It saves the user through the organization SDK, then calls the remote
 * ToggleLockUser endpoint with an admin token when the incoming status differs from the stored
 * one.
 */
using Furion;
using Furion.DependencyInjection;
using Furion.DynamicApiController;
using Furion.FriendlyException;
using TelteBex.Api;
using TelteBex.Core;
using TelteBex.Data;
using TelteBex.Entity;
using TelteBex.WebApi.CustomDto;
using TelteBex.WebApi.EcmRecover;
using TelteBex.WebApi.ThirdRecover;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using SqlSugar;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace TelteBex.WebApi
{
    public partial class CustomThirdService : IDynamicApiController, ITransient, IPrivateDependency
    {
        /// <summary>
        /// 编辑团队用户
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<bool> UpadateTeamUser(ThirdUserDto data)
        {
            var user = await _userService.GetEcmUserInfoByAccountAsync(data.loginName);

            EcmDepartmentDto? dept = null;
            var roles = new List<OrgPositionV2Dto>();

            var deptId = string.Empty;
            // A supplied department code must match a department or the call fails with
            // UserDeptNotFind; that department's master position becomes the main assignment.
            if (!string.IsNullOrWhiteSpace(data.department?.departmentCode))
            {
                dept = await _departmentService.GetDepartmentByCodeAsync(data.department?.departmentCode);
                if (dept == null)
                {
                    //部门不存在
                    throw Oops.Oh(ErrorCodes.UserDeptNotFind, data.department?.departmentCode);
                }
                deptId = dept.ID;
                roles.Add(new OrgPositionV2Dto { IsMain = true, PositionId = dept.MasterPositionId });
            }

            EcmPositionDto? position = null;
            if (!string.IsNullOrWhiteSpace(data.position?.positionCode))
            {
                position = await _positionService.GetPositionByCodeAsync(data.position?.positionCode);
                if (position == null)
                {
                    // An unknown position code falls back to the position of the department
                    // resolved above.
                    position = await _positionService.GetPositionByDeptIdAsync(deptId);
                }
                // Replaces the whole list, so a resolved position supersedes the department's
                // master position as the single main assignment.
                roles = new List<OrgPositionV2Dto>
                {
                    new OrgPositionV2Dto
                    {
                        IsMain = true,
                        PositionId = position.ID
                    }
                };
            }

            var secretLevel = await GetUserSecretLevelByThirdCode(data.secretCode);

            // Extra departments are read only when more than one is listed; each non-main one adds
            // its master position as a secondary assignment, and codes that match no department
            // are skipped.
            if (data.departments != null && data.departments.Count > 1)
            {
                var otherDepts = data.departments.Where(u => !u.main).ToList();
                foreach (var ot in otherDepts)
                {
                    var depto = await _departmentService.GetDepartmentByCodeAsync(ot.departmentCode);
                    if (depto != null)
                    {
                        roles.Add(new OrgPositionV2Dto { IsMain = false, PositionId = depto.MasterPositionId });
                    }
                }
            }

            // At least one of department or position must resolve, otherwise D5001 is raised
            // before anything is saved.
            if (dept == null && position == null)
            {
                throw Oops.Oh(ErrorCodes.D5001);
            }
            user.UserEmail = data.email;
            user.UserName = data.name;
            user.UserMobile = data.phone;
            user.UserRemark = data.memo;
            user.UserTelephone = data.telephone;
            user.UserThirdPartId = data.userCode;
            // "男" maps to 1; any other value, including null, maps to 2.
            user.UserGender = data.gender == "男" ? 1 : 2;
            user.UserCode = data.userCode;
            user.UserSort = data.department?.userSort ?? 0;
            // The position's department and ID take priority. For example, with only a department
            // given, UserMaindid is dept.ID and UserMainpid is dept.MasterPositionId.
            user.UserMaindid = position == null ? dept.ID : position.DeptId;
            user.UserMainpid = position == null ? dept.MasterPositionId : position.ID;
            user.SecLevel = secretLevel;

            var res = await _organizationSdkService.ChangeUserAsync(user, roles);

            if (res.Success)
            {
                // A true status corresponds to Normal and false to AlreadyLeave; when they already
                // agree there is nothing to toggle.
                if ((data.status && user.UserStatus == UserStatus.Normal) || (!data.status && user.UserStatus == UserStatus.AlreadyLeave))
                {
                    return true;
                }

                if ((!data.status && user.UserStatus == UserStatus.Normal) || (data.status && user.UserStatus == UserStatus.AlreadyLeave))
                {
                    // One toggle call serves both lock and unlock, since it flips the current
                    // state of the listed user IDs.
                    var token = await GetTokenByUser("admin");
                    var content = new StringContent(JsonConvert.SerializeObject(new { id = token, opUserId = "admin", userIds = new[] { user.UserId } }), System.Text.Encoding.UTF8, "application/json");
                    string toggleUrl = $"{BaseHost.TrimEnd('/')}/api/services/OrgUser/ToggleLockUser";
                    var toggleRes = await _dockingHttpClient.PostEntityAsync<TeamCustomeResultDto<List<LockUserEcmDto>>>(toggleUrl, content);
                    if (toggleRes.result == 0)
                    {
                        // The admin token is released only after the toggle reports result 0.
                        await CancellationByToken(token);

                        return true;
                    }
                }
            }

            // Reached when the save fails, the toggle reports a non-zero result, or the stored
            // status is neither Normal nor AlreadyLeave.
            return false;
        }
    }
}
