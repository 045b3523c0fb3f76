/*
 * Forwards share and team-creation requests to a remote document service over HTTP, using a token
 * fetched for a user account. SharePermissionAndshare validates its input, gets a token, posts a
 * JSON body to the share endpoint and calls CancellationByToken when the reply reports success.
 * CreateTeam validates its input, posts form fields to create a folder, inserts a row for the team
 * with formatted SQL, then adds members through AddTeamEmpByTeamId while the token sits in the
 * shared Token field. Both methods rethrow any failure as a plain Exception carrying only its
 * message.
 */
using TelteBex.Core;
using TelteBex.Entity;
using TelteBex.WebApi.CustomDto;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Text;
using Furion.DynamicApiController;
using Furion.DependencyInjection;
using System.Net.Http;
namespace TelteBex.WebApi
{
    /// <summary>
    /// 自定义接口（常用不需要授权）
    /// </summary>
    public partial class CustomThirdService : IDynamicApiController, ITransient, IPrivateDependency
    {

        /// <summary>
        /// 设置权限及共享
        /// </summary>
        /// <param name="share"></param>
        public async Task<object> SharePermissionAndshare(ShareParamDto share)
        {
            try
            {
                if (share == null)
                {
                    throw new Exception("参数不能为空");
                }
                if (string.IsNullOrEmpty(share.account))
                {
                    throw new Exception("参数account不能为空" + share.account);
                }
                if (share.userlist == null || share.userlist.Count == 0)
                {
                    throw new Exception("接收人不能为空");
                }
                if (share.filelist == null || share.filelist.Count == 0)
                {
                    throw new Exception("发送文件不能为空");
                }
                var Token = await this.GetTokenByUser(share.account);
                var requestUri = $"{this.BaseHost.TrimEnd('/')}{"/api/services/DocShare/SaveShare"}";
                // The anonymous object's property names become the JSON keys, so renaming any of
                // them changes what the remote service receives; id and attachment are always sent
                // as -1 and false.
                var content = new StringContent(JsonConvert.SerializeObject(new
                {
                    token = Token,
                    id = -1,
                    dateType = share.dateType,
                    attachment = false,
                    title = share.title,
                    power = share.power,
                    startdate = share.startdate,
                    enddate = share.enddate,
                    userlist = share.userlist,
                    filelist = share.filelist
                }), Encoding.UTF8, "application/json");
                // The reply is read as TeamCreateResult, and only its result field is checked
                // here.
                var transfer = await this._dockingHttpClient.PostEntityAsync<TeamCreateResult>(requestUri, content);
                // A result of 0 counts as success; any other value ends in the ArgumentException
                // below.
                if (transfer.result == 0)
                {
                    await this.CancellationByToken(Token);
                    return true;
                }
                else
                {
                    throw new ArgumentException("文件发送失败，请联系管理员");
                }
            }
            catch (Exception ex)
            {
                // Rewrapping drops the original exception type and stack trace, so callers only
                // ever see Exception with the same message text.
                throw new Exception(ex.Message);
            }
        }





        /// <summary>
        /// 新增团队
        /// </summary>
        /// <param name="team"></param>
        public async Task<object> CreateTeam(TeamCreateParamDto team)
        {
            try
            {
                if (team == null)
                {
                    throw new ArgumentNullException("参数不能为空");
                }
                if (string.IsNullOrEmpty(team.TeamId) || string.IsNullOrEmpty(team.BatchNo))
                {
                    throw new ArgumentNullException($"参数不能为空:TeamId{team.TeamId},BatchNo{team.BatchNo}");
                }
                if (string.IsNullOrEmpty(team.TeamName) || string.IsNullOrEmpty(team.TeamSize.ToString()))
                {
                    throw new ArgumentNullException($"参数不能为空TeamName=={team.TeamName},TeamSize=={team.TeamSize}");
                }
                // The token is requested before BaseHost is checked, so an empty host is reported
                // only after a token exists.
                var Token = await this.GetTokenByUser(team.CreateUserAccount);
                if (string.IsNullOrEmpty(this.BaseHost))
                {
                    throw new ArgumentNullException($"请求地址获取失败，请联系管理员");
                }
                // The create call goes to the "/WebCore" endpoint as form fields, with module and
                // fun selecting the operation.
                var requestUri = $"{this.BaseHost.TrimEnd('/')}{"/WebCore"}";
                var parameters = new Dictionary<string, string>();
                parameters.Add("module", "WebClient");
                parameters.Add("fun", "CreateFolder");
                parameters.Add("name", team.TeamName);
                parameters.Add("folderCode", "");
                parameters.Add("remark", team.TeamRemark);
                parameters.Add("parentFolderId", "7");
                parameters.Add("teamIcon", "");
                parameters.Add("securityLevel", team.Secret.ToString());
                parameters.Add("maxFolderSize", team.TeamSize.ToString());
                // The same token is sent under both the token and pToken keys.
                parameters.Add("token", Token);
                parameters.Add("pToken", Token);
                var res = await _dockingHttpClient.PostEntityToFormAsync<TeamCreateResult>(requestUri, parameters);
                if (res.result == 0)
                {
                    // Placeholder {0} fills both createId and updateId, teammember is always
                    // empty, and {4} puts PorcessRemark into teamexplain. Text values pass through
                    // EscapeSqlValue; Secret, TeamSize and res.teamId are formatted as they are.
                    string createteamSql = string.Format(@"INSERT INTO `edoc2v5`.`eform_zc_ecm_team_main`(`Id`,`createTime`, `modifiedTime`, `createId`, `updateId`, 
                                                        `teamsecret`, `teamsize`, `teamremark`, `teammember`, `teamexplain`, `teamname`, `teamid`, `ecmteamid`) 
                                                        VALUES (uuid(),sysdate(),sysdate(), '{0}', '{0}','{1}', '{2}', '{3}', '','{4}', '{5}', '{6}', '{7}');",
                                                        EscapeSqlValue(team.OprationUserId), team.Secret, team.TeamSize, EscapeSqlValue(team.TeamRemark), EscapeSqlValue(team.PorcessRemark), EscapeSqlValue(team.TeamName), EscapeSqlValue(team.TeamId), res.teamId);
                    await _thirdDatabaseProvider.SqlExecuteCommandAsync(createteamSql);
                    var ecmteamid = res.teamId.ToString();
                    this.Token = Token;
                    // The token is kept in the shared Token field for the duration of this call.
                    // It is cleared only when members are added.
                    var addemp = await this.AddTeamEmpByTeamId(team.TeamId, team.BatchNo, ecmteamid, team.CreateUserAccount, true);
                    if (addemp)
                    {
                        await this.CancellationByToken(Token);
                        this.Token = "";
                        return true;
                    }
                    // On this path the table row inserted above stays in place and
                    // CancellationByToken is not called.
                    return false;
                }
                else
                {
                    throw new ArgumentNullException($"创建团队失败，请联系管理员处理");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 转义SQL字符串值
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // A null input returns null through the ?. operator. Backslashes are doubled and
            // single quotes are doubled, so a\b'c becomes a\\b''c.
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
