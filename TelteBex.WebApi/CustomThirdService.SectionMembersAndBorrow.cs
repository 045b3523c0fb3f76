/*
 * Exposes two endpoints of a partial dynamic API service that talk to an external document
 * platform under BaseHost. SelectMemberSection collects team members from picked users and from
 * departments. It passes the shared userlist field to _eformTeamMemberService.CreateTeamMebers.
 * FileBorrow grants a user time-bounded permission on one file. Each remote step gets a token with
 * GetTokenByUser, calls the platform through _dockingHttpClient, and then hands the token to
 * CancellationByToken.
 */
using TelteBex.Api;
using TelteBex.Core;
using TelteBex.WebApi.CustomDto;
using Furion.DependencyInjection;
using Furion.DynamicApiController;
using Furion.FriendlyException;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Quartz;
using Furion;
using Microsoft.Extensions.Caching.Distributed;
using TelteBex.Entity;
using Microsoft.Extensions.Primitives;
using SqlSugar;

namespace TelteBex.WebApi
{
    public partial class CustomThirdService: IDynamicApiController, ITransient, IPrivateDependency
    {
        #region 成员
        /// <summary>
        /// 按选择的用户和部门添加团队成员
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<dynamic> SelectMemberSection(SelectMemberSectionDto request)
        {
            // Because && binds tighter than ||, this throws only when request is null or both
            // lists are null; empty lists pass and go straight to CreateTeamMebers.
            if (request == null || request.Users == null && request.Depts == null)
            {
                throw Oops.Oh(ErrorCodes.x90001);
            }
            if (request.Users != null && request.Users.Count > 0)
            {
                // Each user is handed to AddSectionUser with the whole request, before any
                // department is expanded.
                request.Users.ForEach(user => AddSectionUser(request, user));
            }
            if (request.Depts != null && request.Depts.Count > 0)
            {
                // One token for the "admin" account is fetched and reused for every department
                // lookup, then released once after the loop.
                var token = await GetTokenByUser("admin");
                if (token == null)
                {
                    throw new ArgumentNullException("token");
                }
                if (string.IsNullOrEmpty(BaseHost))
                {
                    throw new ArgumentNullException("请求地址获取失败，请联系管理员");
                }
                foreach (var dept in request.Depts)
                {
                    var param = new Dictionary<string, string>();
                    param.Add("token", token);
                    param.Add("departmentId", dept.id);
                    // With "recursive" set to "true", the remote lookup is asked to include users
                    // of sub-departments too.
                    param.Add("recursive", "true");
                    var url = BaseHost.TrimEnd('/') + "/api/services/OrgDepartment/GetUserListByDepartmentId";
                    var result = await _dockingHttpClient.GetEntityAsync<TeamCustomeResultDto<List<TeamUserInfoDto>>>(url, param, null);
                    // A department is skipped with no error when the call returns null, a nonzero
                    // result code or no users.
                    if (result != null && result.result == 0 && result.data != null && result.data.Count > 0)
                    {
                        result.data.ForEach(member => AddDepartmentUser(request, dept, member));
                    }
                }
                // This is reached only when the Depts branch ran, so a request with users alone
                // never fetches or releases a token.
                await CancellationByToken(token);
            }
            // The member list comes from the shared userlist field, not from a local collection.
            return await _eformTeamMemberService.CreateTeamMebers(userlist);
        }
        #endregion

        #region 借阅
        /// <summary>
        /// 文件借阅，为用户设置文件权限
        /// </summary>
        /// <param name="borrow"></param>
        /// <returns></returns>
        public async Task<dynamic> FileBorrow(BorrowParamDto borrow)
        {
            try
            {
                if (borrow == null)
                {
                    throw new Exception("参数不能为空");
                }
                if (string.IsNullOrEmpty(borrow.userid))
                {
                    throw new Exception("参数userid不能为空" + borrow.userid);
                }
                if (string.IsNullOrEmpty(borrow.fileId))
                {
                    throw new Exception("参数fileId不能为空" + borrow.fileId);
                }
                if (string.IsNullOrEmpty(borrow.account))
                {
                    throw new Exception("参数account不能为空" + borrow.account);
                }
                // The token is fetched for the borrower's own account rather than the "admin"
                // account used for member lookup.
                var token = await GetTokenByUser(borrow.account);
                var url = BaseHost.TrimEnd('/') + "/api/services/FilePermission/SetUserPermissionByGuid";
                HttpContent content = new StringContent(JsonConvert.SerializeObject(new
                {
                    token = token,
                    borrow.fileId,
                    borrow.permcateId,
                    borrow.startdate,
                    borrow.enddate,
                    permtype = 10,
                    borrow.userid
                }), Encoding.UTF8, "application/json");
                // A result code of 0 counts as success; any other code falls through to the throw
                // below.
                var result = await _dockingHttpClient.PostEntityAsync<BorrowResult>(url, content, null);
                if (result.result == 0)
                {
                    await CancellationByToken(token);
                    return true;
                }
                throw new ArgumentException("文件发送失败，请联系管理员");
            }
            catch (Exception ex)
            {
                // Every failure, validation ones included, is rethrown as a plain Exception
                // carrying only the message, so callers lose the original type and stack trace.
                throw new Exception(ex.Message);
            }
        }
        #endregion
    }
}
