using Furion;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Polly;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace TelteBex.Core.Orgsync.EcmService
{
    /// <summary>
    /// 以 ECM 对象为参数的组织接口，以及用户创建与用户组接口
    /// </summary>
    public partial class OrganizationSdkService
    {
        /// <summary>
        /// 创建用户（含职位和用户组）
        /// </summary>
        public async Task<OrgResult> CreateUsersAsync(EcmUserDto ecmUser, List<OrgPositionV2Dto> orgPositionV2Dtos, string groupIdList = "")
        {
            return await PostOrgAsync(_orgSyncSetting.EcmVersions >= 5150 ? _CreateUsertUrl : _CreateUsertUrlv1, () => new
            {
                ecmUser.UserAccount,
                ecmUser.UserName,
                ecmUser.UserCode,
                ecmUser.UserEmail,
                ecmUser.UserMobile,
                ecmUser.UserTelephone,
                ecmUser.UserFax,
                ecmUser.UserGender,
                ecmUser.UserBirthday,
                ecmUser.UserRemark,
                ecmUser.UserSort,
                ecmUser.UserOrigin,
                ecmUser.UserThirdPartId,
                ecmUser.UserMaxFolderSzie,
                ecmUser.SecLevel,
                CustomPostions = orgPositionV2Dtos,
                GroupIds = groupIdList,
                Token,
                LoginUserInfo = _OperatorUser.UserId
            });
        }

        /// <summary>
        /// 按账号更新用户（含密级和职位）
        /// </summary>
        public async Task<OrgResult> UpdateUsersExtendAsync(EcmUserDto ecmUser, List<OrgPositionV2Dto> orgPositionV2Dtos)
        {
            ecmUser.UserId ??= (await _userService.GetEcmUserInfoByAccountAsync(ecmUser.UserAccount))?.UserId;
            return await ChangeUserAsync(ecmUser, orgPositionV2Dtos);
        }

        /// <summary>
        /// 按部门ID更新部门
        /// </summary>
        public async Task<OrgResult> UpdateDepartmentAsync(StorageDepartmentDto dept)
        {
            var ecmDept = await App.GetService<DepartmentService>().GetDepartmentByIdAsync(dept.ID);
            return await ChangeDepartmentAsync(new EcmDepartmentDto
            {
                ID = dept.ID,
                IdentityId = ecmDept?.IdentityId ?? 0,
                Code = dept.Code,
                Name = dept.Name,
                Remark = dept.Remark,
                Sort = dept.Sort,
                ThirdPartId = dept.ThirdPartId
            }, new EcmDepartmentDto { ID = dept.ParentId });
        }

        public Task<OrgResult> LogffUserAsync(EcmUserDto ecmUser) => LogffUserAsync(ecmUser.UserId);

        public Task<OrgResult> DeleteDepartmentAsync(EcmDepartmentDto dept) => DeleteDepartmentAsync(dept.ID);

        public Task<OrgResult> DeletePositionAsync(EcmPositionDto position) => DeletePositionAsync(position.ID);

        /// <summary>
        /// 创建用户组
        /// </summary>
        public async Task<OrgResult> CreateUserGroupAsync(EcmUserGroupDto group)
        {
            return await PostOrgAsync(_CreateGroupUrl, () => new { group.Code, group.Name, group.Remark, group.Sort, Token, LoginUserInfo = _OperatorUser.UserId });
        }

        /// <summary>
        /// 更新用户组
        /// </summary>
        public async Task<OrgResult> ChangeUserGroupAsync(EcmUserGroupDto group)
        {
            return await PostOrgAsync(_ChangeGroupUrl, () => new { group.Id, group.Code, group.Name, group.Remark, group.Sort, Token, LoginUserInfo = _OperatorUser.UserId });
        }

        /// <summary>
        /// 删除用户组
        /// </summary>
        public async Task<OrgResult> DeleteUserGroupAsync(EcmUserGroupDto group)
        {
            return await PostOrgAsync(_DeleteGroupUrl, () => new { group.Id, Token, LoginUserInfo = _OperatorUser.UserId });
        }

        /// <summary>
        /// 提交到 ECM（失败重试 3 次）；返回的 data 为新对象时取其 Id
        /// </summary>
        private async Task<OrgResult> PostOrgAsync(string path, Func<object> body)
        {
            OrgResult orgResult = new OrgResult();
            await Policy.Handle<Exception>().RetryAsync(3).ExecuteAsync(async () =>
            {
                HttpContent content = new StringContent(JsonConvert.SerializeObject(body()), Encoding.UTF8, "application/json");
                var result = await _dockingHttpClient.PostEntityAsync<ReturnValueResult<JToken>>(BaseHost.TrimEnd('/') + path, content);
                orgResult.Result = result.result;
                orgResult.Message = result.message;
                orgResult.Success = result.result == 0;
                var data = result.data;
                if (data?.Type == JTokenType.String && ((string)data).StartsWith("{"))
                {
                    data = JToken.Parse((string)data);
                }

                orgResult.Id = data?.Type == JTokenType.Object ? (string)data["Id"] : null;
            });
            return orgResult;
        }
    }
}
