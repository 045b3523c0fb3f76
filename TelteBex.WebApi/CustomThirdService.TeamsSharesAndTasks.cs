/*
 * Exposes anonymous HTTP endpoints that bridge a local workflow database and a remote
 * document-management service reached over HTTP at BaseHost. Team endpoints read member templates
 * from the third-party database, map them to the remote service's member format and post them with
 * a per-user token that is cancelled afterwards. Department and group endpoints walk remote
 * department trees, either upward to match a file's metadata department or downward to collect
 * users into EformTeamMember rows. Task endpoints call stored procedures for inbox and completed
 * lists and read the total count back from an output parameter. BaseHost and the
 * userlist/selectMemberSection fields are state shared across these partial-class methods.
 */
using TelteBex.Api.DockingHttpClient;
using TelteBex.Core;
using TelteBex.Core.CustomThird.Models;
using TelteBex.Data.Inbiz;
using TelteBex.Data.InbizEntity;
using TelteBex.Data.Third;
using TelteBex.WebApi.CustomDto;
using TelteBex.WebApi.CustomDto.Inbiz;
using Furion.DependencyInjection;
using Furion.DynamicApiController;
using Furion.FriendlyException;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelteBex.WebApi
{
    /// <summary>
    /// 自定义接口
    /// </summary>
    public partial class CustomThirdService : IDynamicApiController, ITransient
    {
        /// <summary>
        /// 根据团队模版id添加团队成员
        /// </summary>
        /// <param name="teamId">团队成员模版id</param>
        /// <param name="batchno">批次</param>
        /// <param name="ecmteamid">文源团队id</param>
        /// <param name="isExistence">默认值为false，提交和保存不用，编辑团队时传true</param>
        /// <returns></returns>
        [HttpGet("/docking/api/addteamempbyteamid"), AllowAnonymous]
        public async Task<bool> AddTeamEmpByTeamId(string teamId, string batchno, string ecmteamid, string applyaccount, bool isExistence = false)
        {
            try
            {
                // Each required argument is checked in turn, so the first missing one decides the
                // error. The message appends the value, which for a null or empty argument adds
                // nothing.
                if (string.IsNullOrEmpty(teamId))
                {
                    throw new ArgumentNullException("参数不能为空teamid" + teamId);
                }
                if (string.IsNullOrEmpty(batchno))
                {
                    throw new ArgumentNullException("参数不能为空batchno" + batchno);
                }
                if (string.IsNullOrEmpty(ecmteamid))
                {
                    throw new ArgumentNullException("参数不能为空ecmteamid" + ecmteamid);
                }

                // Member rows come from the template table filtered by both teamId and batchno;
                // the left join keeps template rows with no matching org_user, leaving
                // user_identityID and user_name null in that case.
                var sql = @"select a.*,b.user_identityID,b.user_name from eform_zc_ecm_teammember a 
                                            left join org_user b on a.userid = b.user_id  where  a.teamid = @teamId and  a.batchno = @batchno";
                var result = await _thirdDatabaseProvider.SqlQueryListAsync<TeamMemberExtendDto>(sql, new SugarParameter[] { new SugarParameter("@teamId", teamId), new SugarParameter("@batchno", batchno) });
                if (result != null && result.Count > 0)
                {
                    List<TeamEmpDto> addmemberlist = new List<TeamEmpDto>();
                    // Every template row becomes one remote member entry: operation "1" and ck
                    // "false" are fixed, and teamId is always the remote ecmteamid passed in, not
                    // the template id.
                    result.ForEach(m =>
                    {
                        TeamEmpDto tmem = new TeamEmpDto();
                        tmem.department = m.userdept;
                        tmem.department = m.userdept;
                        tmem.operation = "1";
                        tmem.permName = m.documentpowerstr;
                        tmem.docPermit = m.docutmentpower;
                        tmem.status = m.userstatusstr;
                        tmem.teamId = ecmteamid;
                        tmem.userRole = m.userrole;
                        tmem.userType = m.usertype;
                        tmem.ck = "false";
                        tmem.name = m.user_name;
                        tmem.userId = m.user_identityID;
                        addmemberlist.Add(tmem);
                    });
                    var token = this.Token;
                    // A new token is fetched for applyaccount whenever this is not an edit, or
                    // when the class has no current Token; during an edit with a Token already
                    // present that Token is reused.
                    if (!isExistence || string.IsNullOrEmpty(token))
                    {
                        token = await GetTokenByUser(applyaccount);
                    }
                    TeamEmpCreateParamDto param = new TeamEmpCreateParamDto();
                    param.EcmTeamId = ecmteamid;
                    // The member list goes to the remote service as a single JSON string inside
                    // the parameter object rather than as structured data.
                    param.IJson = JsonConvert.SerializeObject(addmemberlist);
                    param.token = token;
                    var teamresult = await this.CreateTeamEmployee(param);
                    // The token is cancelled only outside edits, since in that case it was always
                    // fetched here for applyaccount; an edit may be reusing the caller's Token,
                    // which must stay valid.
                    if (!isExistence)
                    {
                        await this.CancellationByToken(token);
                    }
                    return teamresult;
                }

                else if (isExistence)
                {
                    return true;
                }
                else
                {
                    throw new Exception("请添加团队成员");
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the argument checks above, is rethrown as a plain
                // Exception carrying only the original message.
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// 编辑团队前相关操作（设置文件员工、取消token）
        /// </summary>
        /// <param name="account"></param>
        /// <param name="folderid"></param>
        /// <param name="teamid"></param>
        /// <returns></returns>
        [HttpGet("/docking/api/beforeeditteam"), AllowAnonymous]
        public async Task<object> BeforeEditTeam(string account, string folderid, string teamid)
        {
            try
            {
                // The token is obtained first because both following calls need it; cancelling it
                // must come last, after the status change that uses it has completed.
                var token = await GetTokenByUser(account);
                // The final false argument is passed to SetTeamEmployeeStatus for the given team
                // and folder; both results are returned together so the caller sees each step's
                // outcome.
                var setresult = await SetTeamEmployeeStatus(token, teamid, folderid, false);
                var closeresult = await CancellationByToken(token);
                return new { setresult = setresult, closeresult = closeresult };

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 根据部门id获取用户组领导
        /// </summary>
        /// <param name="code">用户组code</param>
        /// <param name="token"></param>
        /// <param name="deptid">部门id</param>
        /// <returns></returns>
        [HttpGet("/docking/api/getleaderlistbyusergroupcode"), AllowAnonymous]
        public async Task<object> GetLeaderListByUserGroupCode(string token, string code, string deptid)
        {
            try
            {
                if (string.IsNullOrEmpty(code))
                {
                    throw new ArgumentNullException("参数不能为空:code");
                }
                if (string.IsNullOrEmpty(token))
                {
                    throw new ArgumentNullException("参数不能为空:token");
                }
                if (string.IsNullOrEmpty(deptid))
                {
                    throw new ArgumentNullException("参数不能为空:deptid");
                }
                if (string.IsNullOrEmpty(BaseHost))
                {
                    var ip = Environment.GetEnvironmentVariable("DatabaseServerName") ?? GetRequestIP();
                    if (string.IsNullOrEmpty(ip))
                    {
                        throw new ArgumentNullException("ip");
                    }
                    BaseHost = "http://" + ip + "/";
                }


                // Three remote calls follow in sequence: resolve the group by code, list the
                // group's users, then list the department's users recursively. The code and token
                // travel as request headers, not query parameters.
                var header = new Dictionary<string, string>();
                header.Add("code", code);
                header.Add("token", token);
                var baseurl = BaseHost.TrimEnd('/') + $"/api/services/OrgUserGroup/GetGroupInfoByCode";
                var groupInfoResult = await _dockingHttpClient.GetEntityAsync<TeamCustomeResultDto<GroupInfoDto>>(baseurl, header);
                // A result of 0 means success in the remote envelope; any other value, or a
                // missing group, skips to the "group does not exist" error.
                if (groupInfoResult.result == 0 && groupInfoResult.data != null)
                {
                    var header2 = new Dictionary<string, string>();
                    header2.Add("groupId", groupInfoResult.data.id);
                    header2.Add("token", token);
                    var group_url = BaseHost.TrimEnd('/') + $"/api/services/OrgUserGroup/GetUserListOfGroupByGroupId";
                    var userlistresult = await _dockingHttpClient.GetEntityAsync<TeamCustomeResultDto<List<TeamUserInfoDto>>>(group_url, header2);
                    if (userlistresult.result == 0 && userlistresult.data?.Count > 0)
                    {
                        var depauserheader = new Dictionary<string, string>();
                        depauserheader.Add("token", token);
                        depauserheader.Add("departmentId", deptid);
                        // recursive set to "true" asks for users of the department and its
                        // sub-departments, so leaders in child departments can also match.
                        depauserheader.Add("recursive", "true");
                        var depauserurl = BaseHost.TrimEnd('/') + $"/api/services/OrgDepartment/GetUserListByDepartmentId";
                        var depuserinfoResult = await _dockingHttpClient.GetEntityAsync<TeamCustomeResultDto<List<TeamUserInfoDto>>>(depauserurl, depauserheader);
                        if (depuserinfoResult.result == 0 && depuserinfoResult.data?.Count > 0)
                        {
                            // Leaders are the intersection by account: department users whose
                            // account appears among the group members. For example, group accounts
                            // {a, b} and department users {b, c} give [b].
                            var wuseraccountlist = userlistresult.data.Select(s => { return s.account; }).ToList();
                            return depuserinfoResult.data.Where(u => wuseraccountlist.Contains(u.account)).ToList();
                        }
                        // When the department list fails or is empty, the fallback keeps group
                        // members whose main department equals deptid exactly, which can return an
                        // empty list rather than an error.
                        return userlistresult.data.Where(u => u.mainDepartmentId == deptid).ToList();
                    }
                    // An empty group with a successful response means no leader is configured; a
                    // non-zero result means the request itself failed.
                    throw new Exception(userlistresult.result == 0 ? "请配置部门领导" : "请求错误，请联系管理员");
                }
                throw new Exception("用户组不存在");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 个人管理操作->个人文档详情->共享  操作接口  文源后端操作人是 ecmdocshare者
        /// </summary>
        /// <param name="share"></param>
        /// <returns></returns>
        [HttpPost("/docking/api/createsharebyaccount"), AllowAnonymous]
        public async Task<object> CreateShareByAccount(ShareParamDto share)
        {
            try
            {
                // Unlike GetLeaderListByUserGroupCode, this method does not initialise BaseHost
                // and expects it to be set already. All share parameters are sent as headers and
                // the response is read as the common envelope type.
                Dictionary<string, string> header = new Dictionary<string, string>();
                header.Add("token", share.token);
                header.Add("docId", share.docId);
                header.Add("shareType", share.shareType.ToString());
                var baseurl = BaseHost.TrimEnd('/') + $"/api/services/DocShare/Create";
                var orgUserGetListByDepartmentIdResult = await _dockingHttpClient.PostEntityAsync<TeamCustomeResultDto<List<TeamUserInfoDto>>>(baseurl, header);
                return orgUserGetListByDepartmentIdResult;
            }
            catch (Exception ex)
            {
                // Errors are returned as an object with error = 1 and the message instead of being
                // thrown, so the HTTP call still completes normally.
                return new { error = 1, message = ex.Message };
            }

        }

        /// <summary>
        ///  个人管理操作->个人文档详情->借阅  操作接口  文源后端操作人是 ecmDocBorrower者
        /// </summary>
        /// <param name="borrow"></param>
        /// <returns></returns>
        [HttpPost("/docking/api/createborrowpermission"), AllowAnonymous]
        public async Task<object> CreateBorrowPermission(BorrowParamDto borrow)
        {
            try
            {
                Dictionary<string, string> header = new Dictionary<string, string>();
                header.Add("token", borrow.token);
                header.Add("docId", borrow.docId);
                // The expiry value is sent as its default ToString form, so its header text
                // follows the type and culture of that conversion.
                header.Add("expired", borrow.expired.ToString());
                var baseurl = BaseHost.TrimEnd('/') + $"/api/services/DocBorrow/Create";
                var orgUserGetListByDepartmentIdResult = await _dockingHttpClient.PostEntityAsync<TeamCustomeResultDto<List<TeamUserInfoDto>>>(baseurl, header);
                return orgUserGetListByDepartmentIdResult;
            }
            catch (Exception ex)
            {
                // Like the share endpoint, failures become an error object rather than an
                // exception.
                return new { error = 1, message = ex.Message };
            }

        }

        /// <summary>
        /// 获取文件部门（文件来自域公共部门，文档库有多个部门时使用，权限公文调取将通过用户部门与文件部门进行比对）
        /// </summary>
        /// <param name="comparedept"></param>
        /// <returns></returns>
        [HttpPost("/docking/api/getcomparedeptresult"), AllowAnonymous]
        public async Task<object> GetCompareDeptResult(BorrowCompareDeptParamDto comparedept)
        {
            try
            {
                var header = new Dictionary<string, string>();
                header.Add("token", comparedept.token);
                header.Add("fileId", comparedept.fileId);
                header.Add("docType", comparedept.docType.ToString());
                // File metadata is fetched by fileId and docType; an empty or failed response
                // yields isauth false with a request to configure file metadata.
                var baseurl = BaseHost.TrimEnd('/') + $"/api/services/MetaData/GetMetaDatasByFileId";
                var fileMetaDataResult = await _dockingHttpClient.GetEntityAsync<TeamCustomeResultDto<List<BorrowCompareDeptInfoDto>>>(baseurl, header);
                if (fileMetaDataResult.result == 0 && fileMetaDataResult.data != null && fileMetaDataResult.data.Count > 0)
                {
                    string fileMataDeptId = string.Empty;
                    string fileMataDeptName = string.Empty;
                    // Attribute ids are compared case-insensitively against "deptid" and
                    // "eformdropdownlist1". Values are overwritten as matches are found, so the
                    // last match across all metadata entries wins.
                    foreach (var meta in fileMetaDataResult.data)
                    {
                        meta.metaAttrList.ForEach((x) =>
                        {
                            if (x.attrId?.ToLower() == "deptid".ToLower())
                            {
                                fileMataDeptId = x.attrValue;
                            }
                            if (x.attrId?.ToLower() == "eformdropdownlist1".ToLower())
                            {
                                fileMataDeptName = x.attrValue;
                            }
                        });
                    }

                    Dictionary<string, string> header2 = new Dictionary<string, string>();
                    header2.Add("token", comparedept.token);
                    var baseurl2 = BaseHost.TrimEnd('/') + $"/api/services/OrgV2Department/GetTopDepartmentInfo";
                    // The top department of the tenant is fetched so the user's department can be
                    // walked upward until it reaches the level just below that top.
                    var tenantInfoResult = await _dockingHttpClient.GetEntityAsync<TeamCustomeResultDto<DepartmentInfoDto>>(baseurl2, header2);
                    if (tenantInfoResult.result == 0 && tenantInfoResult.data != null)
                    {
                        var resultdeptid = await this.GetDeptIdLevelByDeptId(comparedept.userDeptId, tenantInfoResult.data.id, comparedept.token);
                        // isdeptauth is true only when the file carries a department id and it
                        // equals the ancestor found for the user; isauth true here just means both
                        // lookups succeeded.
                        return new { isauth = true, isdeptauth = !string.IsNullOrEmpty(fileMataDeptId) && fileMataDeptId == resultdeptid, metadeptid = fileMataDeptId, metadeptname = fileMataDeptName };
                    }
                    // Reached when the top department lookup fails or returns no data.
                    return new { isauth = false, msg = "人员部门获取失败" };
                }
                else
                {
                    return new { isauth = false, msg = "请配置文件元数据" };
                }
            }
            catch (Exception ex)
            {
                // Any exception is reported as isauth false with its message rather than being
                // thrown.
                return new { isauth = false, msg = ex.Message };
            }
        }

        /// <summary>
        /// 操作用户部门找到和文档类的爷级部门一致的文档库id
        /// </summary>
        /// <param name="deptid"></param>
        /// <param name="topDeptId"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        private async Task<string> GetDeptIdLevelByDeptId(string deptid, string topDeptId, string token)
        {
            // Stays empty when deptid is empty or the walk never reaches a department whose parent
            // is topDeptId.
            string resultId = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(deptid))
                {
                    Dictionary<string, string> header = new Dictionary<string, string>();
                    header.Add("token", token);
                    header.Add("deptId", deptid);
                    var baseurl = BaseHost.TrimEnd('/') + $"/api/services/OrgV2Department/GetDepartmentInfoById";
                    var result = await _dockingHttpClient.GetEntityAsync<TeamCustomeResultDto<DepartmentInfoDto>>(baseurl, header);
                    // Recurses to the parent while the current department is not yet directly
                    // under topDeptId. Example: C's parent B, B's parent A, A's parent the top T;
                    // the call for C recurses to B, then A, and A returns its own id, which B and
                    // then C pass back.
                    if (result.result == 0 && result.data != null && result.data.parentId != topDeptId)
                    {
                        resultId = await GetDeptIdLevelByDeptId(result.data.parentId, topDeptId, token);
                    }
                    // A department directly under the top returns its own id; otherwise the id
                    // found by the recursion is returned unchanged.
                    if (result?.data?.parentId == topDeptId)
                    {
                        return result.data.id;
                    }
                }
                return resultId;
            }
            catch (Exception ex)
            {
                // Failures are rethrown through Oops.Oh with the original message;
                // GetCompareDeptResult turns them into an isauth false object.
                throw Oops.Oh(ex.Message);
            }
        }

        /// <summary>
        /// 获取密级列表
        /// </summary>
        /// <returns></returns>
        [HttpPost("/docking/api/getsecretlist"), AllowAnonymous]
        public async Task<object> GetSecretList(SecretType type)
        {
            // The enum value is passed as its underlying integer to the security level query.
            var list = await _securitylevelService.GetEcmSecurityLevelAutoPageAsyncByType((int)type);
            return list;
        }

        /// <summary>
        /// 根据组织ID和用户组列表获取发起人列表
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("/docking/api/chooseteammembers"), AllowAnonymous]
        public async Task<object> ChooseTeamMembers(SelectMemberSectionDto request)
        {
            // The request and a fresh userlist are stored on the instance because the recursive
            // walk below reads and fills them; concurrent calls on one instance would share these
            // fields.
            this.selectMemberSection = request;
            var time1 = DateTime.Now.ToString();
            this.userlist = new List<EformTeamMember>();
            // Users are gathered from the child departments of DefaultDeptId downward; the
            // starting department's own user list is not requested by the walk.
            await GetDeptIdListByDeptId(request.DefaultDeptId, request.Token, request);
            // All collected rows are inserted in one batch after the whole tree has been walked,
            // so nothing is written if the walk throws partway.
            await _thirdDatabaseProvider.InsertRangeAsync(this.userlist);
            var time2 = DateTime.Now.ToString();
            // The two timestamps bracket the walk and insert, formatted with the current culture's
            // default DateTime format.
            return new { time1, time2 };
        }

        /// <summary>
        /// 根据部门ID获取子部门进而得到部门下的用户
        /// </summary>
        /// <param name="deptId"></param>
        /// <returns></returns>
        private async Task GetDeptIdListByDeptId(string deptId, string token, SelectMemberSectionDto request)
        {
            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("token", token);
            header.Add("departmentId", deptId);
            // Children are read one level at a time; each child's users are fetched without the
            // recursive flag, and deeper levels are reached by this method calling itself.
            var baseurl = BaseHost.TrimEnd('/') + $"/api/services/OrgDepartment/GetChildDepartmentList";
            var orgDepartmentGetChildDepartmentListResult = await _dockingHttpClient.GetEntityAsync<TeamCustomeResultDto<List<DepartmentInfoDto>>>(baseurl, header);
            if (orgDepartmentGetChildDepartmentListResult.result == 0 && orgDepartmentGetChildDepartmentListResult.data != null)
            {
                foreach (var dep in orgDepartmentGetChildDepartmentListResult.data)
                {
                    Dictionary<string, string> header2 = new Dictionary<string, string>();
                    header2.Add("token", token);
                    header2.Add("departmentId", dep.id);
                    var baseurl2 = BaseHost.TrimEnd('/') + $"/api/services/OrgDepartment/GetUserListByDepartmentId";
                    var orgUserGetListByDepartmentIdResult = await _dockingHttpClient.GetEntityAsync<TeamCustomeResultDto<List<TeamUserInfoDto>>>(baseurl2, header2);
                    if (orgUserGetListByDepartmentIdResult != null && orgUserGetListByDepartmentIdResult.result == 0 && orgUserGetListByDepartmentIdResult.data != null && orgUserGetListByDepartmentIdResult.data.Count > 0)
                    {
                        // One row per user per department: a user returned under two departments
                        // yields two rows, since nothing removes duplicates.
                        orgUserGetListByDepartmentIdResult.data.ForEach(u =>
                        {
                            // Each row gets a new 32-character hex id from the "N" GUID format,
                            // IsTakeEffect "0" and UserStatus "1". SelectUser records the
                            // department name, id and the serialized user, and both role string
                            // fields take DefaultUserStr.
                            this.userlist.Add(new EformTeamMember
                            {
                                BatchNo = request.BatchNo,
                                CreateId = request.OperatorId,
                                CreateTime = DateTime.Now,
                                DocumentPowerStr = request.DefaultPowerStr,
                                DocutmentPower = request.DefaultPower,
                                Id = Guid.NewGuid().ToString("N"),
                                IncidentId = "",
                                IsTakeEffect = "0",
                                SelectUser = "获取部门" + dep.name + "(" + dep.id + ")用户" + JsonConvert.SerializeObject(u),
                                TeamId = request.TeamId,
                                UpdateId = request.OperatorId,
                                UpdateTime = DateTime.Now,
                                UserAccount = u.account,
                                UserDept = dep.name,
                                UserDeptId = u.mainDepartmentId,
                                UserId = u.id,
                                UserRole = request.DefaultUser,
                                UserRoleStr = request.DefaultUserStr,
                                UserStatus = "1",
                                UserStatusStr = request.DefaultUserStr,
                                UserStr = u.name,
                                UserType = request.DefaultUserType
                            });
                        });
                    }
                    // Recursion is depth-first and sequential: a child's subtree is fully
                    // processed before the next sibling's users are requested.
                    if (dep.haveChildren.Value)
                    {
                        await GetDeptIdListByDeptId(dep.id, token, request);
                    }
                }
            }

        }


        /// <summary>
        /// 获取代办列表
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("/docking/api/getagencytasklistbyuserid"), AllowAnonymous]
        public async Task<object> GetAgencyTaskListByUserId(AgencyParamDto request)
        {
            // Unused filters are sent as empty strings. StartTime and EndTime are joined into one
            // value separated by "$", so StartTime "x" and EndTime "y" become "x$y", and two empty
            // values give "$".
            List<SugarParameter> paramlist = new List<SugarParameter>() {
                new SugarParameter("@userId",request.UserId),
                new SugarParameter("@processDefinitionKey",""),
                new SugarParameter("@processDefinitionName",request.FlowName),
                new SugarParameter("@starter",request.StartUser),
                new SugarParameter("@processCategory",""),
                new SugarParameter("@processInstanceId",""),
                new SugarParameter("@summary",""),
                new SugarParameter("@StartTime",request.StartTime+"$"+request.EndTime),
                new SugarParameter("@totalRecord",0,true),
                new SugarParameter("@pageIndex", request.PageNo),
                new SugarParameter("@pageSize", request.PageSize),
            };
            var list = await _technologicalProcessProvider.UseStoredProcedure<TaskProcessDto>("Proc_MyInbox", paramlist);
            // The total is read back from the same parameter object after the procedure runs, so
            // the procedure's output value must be written back into paramlist for it to be
            // correct.
            var total = paramlist.FirstOrDefault(t => t.ParameterName == "@totalRecord").Value;
            return new { list, total };
        }

        /// <summary>
        /// 获取发起人
        /// </summary>
        /// <param name="pageNo">页码</param>
        /// <param name="pageSize">每页条数</param>
        /// <returns></returns>
        [HttpGet("/docking/api/getstartuserlist"), AllowAnonymous]
        public async Task<object> GetStartUserList(int pageNo = 1, int pageSize = 10)
        {
            // Every row of sys_userlist is loaded and paging happens in memory. pageNo 2 with
            // pageSize 10 skips 10 rows and takes the next 10, while total is always the full row
            // count.
            var list = await _technologicalProcessProvider.SqlQueryListAsync<SponsorDto>("select * from sys_userlist");
            var total = list.Count;
            return new { list= list.Skip(pageSize*(pageNo-1)).Take(pageSize).ToList(), total };
        }

        /// <summary>
        /// 获取已办列表
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("/docking/api/getdonetasklistbyuserid"), AllowAnonymous]
        public async Task<object> GetDoneTaskListByUserId(DoneParamDto request)
        {
            // Same parameter layout as the inbox query, except @StartTime carries only
            // request.StartTime with no end time joined to it.
            List<SugarParameter> paramlist = new List<SugarParameter>() {
                new SugarParameter("@userId",request.UserId),
                new SugarParameter("@processDefinitionKey",""),
                new SugarParameter("@processDefinitionName",request.FlowName),
                new SugarParameter("@starter",request.StartUser),
                new SugarParameter("@processCategory",""),
                new SugarParameter("@processInstanceId",""),
                new SugarParameter("@summary",""),
                new SugarParameter("@StartTime",request.StartTime),
                new SugarParameter("@totalRecord",0,true),
                new SugarParameter("@pageIndex", request.PageNo),
                new SugarParameter("@pageSize", request.PageSize),
            };
            // Completed tasks come from Proc_MyComplete, and the total is read from the
            // @totalRecord output parameter in the same way as the inbox list.
            var list = await _technologicalProcessProvider.UseStoredProcedure<CompletedProcessDto>("Proc_MyComplete", paramlist);
            var total = paramlist.FirstOrDefault(t => t.ParameterName == "@totalRecord").Value;
            return new { list, total };
        }
    }
}
