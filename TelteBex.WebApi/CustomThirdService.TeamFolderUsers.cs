/*
 * Reconciles a local team's member table against the remote team-folder member list. A user token
 * is fetched for the account and used to page through the folder's members. The member ids are
 * sent to a user-info endpoint. Local rows for the team are then deleted where the user id is not
 * among the returned user ids. True is returned only when that delete step is reached; any other
 * outcome gives false.
 */
using Furion.DependencyInjection;
using Furion.DynamicApiController;
using TelteBex.Core;
using TelteBex.WebApi.CustomDto;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quartz.Util;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;

namespace TelteBex.WebApi
{
    /// <summary>
    /// 自定义接口服务层
    /// </summary>
    public partial class CustomThirdService : IDynamicApiController, ITransient
    {
        /// <summary>
        /// 根据文件夹获取团队成员，并删除已不在团队中的成员
        /// </summary>
        /// <returns></returns>
        public async Task<object> GetTeamUserInfoByFolderId(string account,string folderid, string teamid)
        {
            try
            {
                // Each of the three inputs must be non-empty before any remote call is made.
                if (string.IsNullOrEmpty(account))
                {
                    throw new ArgumentNullException("account");
                }
                if (string.IsNullOrEmpty(folderid))
                {
                    throw new ArgumentNullException("folderid");
                }
                if (string.IsNullOrEmpty(teamid))
                {
                    throw new ArgumentNullException("teamid");
                }

                dynamic token = await GetTokenByUser(account);
                if (token == null)
                {
                    throw new ArgumentNullException("token");
                }
                // The same token and folder id are reused for every page request; only pageNumber
                // changes.
                var param = new Dictionary<string,string>();
                param.Add("token", token);
                param.Add("teamFolderId", folderid);
                param.Add("pageNumber", "1");
                param.Add("pageSize", "100");
                string url = $"{BaseHost.TrimEnd('/')}/api/services/TeamMember/GetTeamUserList";
                var result = await _dockingHttpClient.GetEntityAsync<TeamUsersResultDto>(url, param);
                // Runs only while the first call succeeded and fewer members than totalCount have
                // been gathered. A null teamUser list makes the comparison false, so no further
                // pages are read. For example, totalCount 250 with 100 per page reads pages 2 and
                // 3.
                for (int page = 2; result.result == 0 && result.teamUser?.Count < result.totalCount; page++)
                {
                    //成员多于一页时取其余各页
                    param["pageNumber"] = page.ToString();
                    var next = await _dockingHttpClient.GetEntityAsync<TeamUsersResultDto>(url, param);
                    // Stops early on a failed or empty page, so the list can end shorter than
                    // totalCount.
                    if (next.result != 0 || next.teamUser == null || next.teamUser.Count == 0)
                    {
                        break;
                    }
                    result.teamUser.AddRange(next.teamUser);
                }
                if (result.result==0 && result.totalCount>0)
                {
                    List<int> useridlist = new List<int>();
                    result.teamUser.ForEach(u =>
                    {
                        // An empty UserId becomes 0. A non-numeric one makes Convert.ToInt32
                        // throw, which the catch below rethrows.
                        int userid = string.IsNullOrEmpty(u.UserId) ? 0 : Convert.ToInt32(u.UserId);
                        useridlist.Add(userid);
                    });

                    //获取对应的用户信息
                    url = $"{BaseHost.TrimEnd('/')}/api/services/OrgUser/GetUserInfoListByUserIdList";
                    HttpContent content = new StringContent(JsonConvert.SerializeObject(new { token, userIdList = useridlist }), Encoding.UTF8, "application/json");
                    var teamuserresult = await _dockingHttpClient.PostEntityAsync<TeamCustomeResultDto<List<TeamUserInfoDto>>>(url, content);
                    if (teamuserresult.result==0 && teamuserresult.data.Count>0)
                    {
                        // Builds a quoted SQL list such as 'a','b', with embedded single quotes
                        // doubled.
                        var ids = string.Join(",", teamuserresult.data.Select(t => "'" + t.id?.Replace("'", "''") + "'"));
                        //更新用户的分组信息
                        string countsql = $"DELETE  from eform_zc_ecm_teammember where teamid = (select teamid from eform_zc_ecm_team_main where ecmteamid = @teamid) " +
                                                    $"and userid not in ({ids});";
                        // The local team is found through ecmteamid. Only rows of that team whose
                        // userid is outside the returned list are removed.
                        await _thirdDatabaseProvider.SqlExecuteCommandAsync(countsql, new SugarParameter("@teamid", teamid));
                        // Called with the same token only after the delete has run.
                        await CancellationByToken(token);
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Rethrows with the message only, so the original exception type and stack trace
                // are not kept.
                throw new Exception(ex.Message);
            }
        }

    }
}
