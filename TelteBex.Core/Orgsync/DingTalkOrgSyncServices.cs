/*
 * Pulls the organization from the DingTalk open API and turns departments and users into storage
 * records through the base class. GetDepartment resets two static id lists and fetches the
 * authorization scope. It then walks every authorized department's subtree into deptIdAuthList,
 * fetches each department and, when the department is stored, lists and fetches its users. GetUser
 * afterwards fetches the users granted directly in the scope, so it depends on GetDepartment
 * having filled userIdAuthList first. Every call gets its access token through GetDingToken, which
 * caches it in memory per app key for one hour.
 */
using Furion.FriendlyException;
using TelteBex.Api;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Api.Orgsync;
using TelteBex.Core.Orgsync.EcmService;
using static TelteBex.Core.ThirdDto.DingDingResultModel;
using TelteBex.Data;
using TelteBex.Data.Third;
using TelteBex.Entity;
using TelteBex.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;
using Furion;
using Furion.DependencyInjection;
using System.Web;

namespace TelteBex.Core.Orgsync
{
    /// <summary>
    /// 钉钉组织同步
    /// </summary>
    public class DingTalkOrgSyncServices : BaseOrgSyncService,IOrgSyncServices, ITransient,IPrivateDependency
    {
        /// <summary>
        /// Resolved once from the application container when the type initializes and shared by all
        /// instances, so a token cached by one sync run is reused by the next.
        /// </summary>
        private static IMemoryCache _memoryCache = App.GetService<IMemoryCache>(default!);
        /// <summary>
        /// Static, so both id lists are shared across instances. GetDepartment replaces them at its
        /// start, and users fetched afterwards are matched against whatever it collected.
        /// </summary>
        private static List<string> deptIdAuthList = new List<string>();
        private static List<string> userIdAuthList = new List<string>();

        public DingTalkOrgSyncServices(ThirdDatabaseProvider thirdDatabaseProvider, DepartmentService departmentService, PositionService positionService,
            AppIntegrationDataProvider appIntegrationDataProvider, UserService userService, IDockingHttpClient dockingHttpClient, AuthenticationService authenticationService,
            UserPositionDataProvirder userPositionDataProvirder, UserGroupDataProvider userGroupDataProvider, SyncOrganizationProvider syncOrganizationProvider, AppSettinsService appSettinsService,ExecuteOrgSyncService executeOrgSyncService) : base(thirdDatabaseProvider, departmentService, positionService, appIntegrationDataProvider, userService, dockingHttpClient,
                authenticationService, userPositionDataProvirder, userGroupDataProvider, syncOrganizationProvider, appSettinsService, executeOrgSyncService)
        {

        }

        #region 钉钉token
        /// <summary>
        /// 获取钉钉token
        /// </summary>
        /// <returns></returns>
        private async Task<string> GetDingToken()
        {
            string appKey = _orgSyncSetting.Appid;
            string appSecret = _orgSyncSetting.AppSecret;
            // Keying by app key keeps the tokens of different DingTalk apps apart in the shared
            // cache.
            string cacheKey = $"DINGTALKACCESSTOKEN_{appKey}";
            try
            {
                if (_memoryCache.TryGetValue(cacheKey, out string token))
                {
                    return token;
                }
                else
                {
                    string requestUrl = $"https://oapi.dingtalk.com/gettoken?appkey={appKey}&appsecret={appSecret}";
                    // errcode 0 marks success in DingTalk responses; a null result or any other
                    // code leads to the empty-string return.
                    dingTokenRes result = JsonConvert.DeserializeObject<dingTokenRes>((await _dockingHttpClient.GetAsync(requestUrl)).ToString() ?? "");
                    if (result != null && result.errcode == 0)
                    {
                        // Absolute expiry one hour from now; after that, the next call requests a
                        // fresh token.
                        _memoryCache.Set(cacheKey, result.access_token, DateTime.Now.AddHours(1));
                        return result.access_token;
                    }
                    else
                    {
                        // Callers treat an empty or whitespace token as failure and throw their
                        // own error.
                        return "";
                    }
                }
            }
            catch (Exception err)
            {
                // Errors, including those from the HTTP call or JSON parsing, are rethrown with
                // the time and the inner exception text.
                throw new Exception(string.Format("钉钉获取token出错|{0}|{1}", DateTime.Now, err));
            }
        }
        #endregion

        /// <summary>
        /// 递归获取授权部门下所有子部门
        /// </summary>
        /// <param name="deptId"></param>
        /// <param name="dingTalkToken"></param>
        /// <returns></returns>
        private async Task GetDeptIdList(string deptId, string dingTalkToken)
        {
            // listsubid returns only the direct children of dept_id, so the method recurses to
            // reach every descendant.
            string authUrl = $"https://oapi.dingtalk.com/topapi/v2/department/listsubid?access_token={dingTalkToken}";
            Dictionary<string, Object> dictionaryContent = new Dictionary<string, object>();
            dictionaryContent.Add("dept_id", deptId);
            DingTalkChildrenDeptIdResult result = JsonConvert.DeserializeObject<DingTalkChildrenDeptIdResult>((await _dockingHttpClient.PostAsync(authUrl, new StringContent(JsonConvert.SerializeObject(dictionaryContent), Encoding.UTF8, "application/json")))?.ToString());
            // A non-zero errcode or a null result ends this branch quietly without adding
            // anything.
            if (result.errcode == 0)
            {
                if (result.result != null)
                {
                    foreach (int item in result.result.dept_id_list)
                    {
                        // Depth-first: each child is added before its own children. For authorized
                        // 1 with child 2 and grandchild 3, the list becomes 1, 2, 3, since the
                        // caller adds 1 first.
                        deptIdAuthList.Add($"{item}");
                        await GetDeptIdList($"{item}", dingTalkToken);
                    }
                }
            }
        }
        public override async Task OrgSyncInit()
        {
        }

        /// <summary>
        /// 获取授权范围
        /// </summary>
        /// <returns></returns>
        private async Task GetDingTalkAuthScope()
        {
            try
            {
                string dingTalkToken = await GetDingToken();
                if (string.IsNullOrWhiteSpace(dingTalkToken))
                {
                    throw new Exception(string.Format("钉钉获取token出错|{0}", DateTime.Now));
                }
                string authUrl = $"https://oapi.dingtalk.com/auth/scopes?access_token={dingTalkToken}";
                var res = await _dockingHttpClient.GetAsync(authUrl);
                DingtalkAuthScopeResult dingAuthScopeRes = JsonConvert.DeserializeObject<DingtalkAuthScopeResult>(res?.ToString() ?? "");
                // A failed scope request returns without an error. The lists then stay as they
                // were, which after GetDepartment's reset means empty, so nothing is stored.
                if (dingAuthScopeRes == null || dingAuthScopeRes.errcode != 0)
                {
                    return;
                }
                var deptList = dingAuthScopeRes.auth_org_scopes.authed_dept;
                if (deptList != null && deptList.Count > 0)
                {
                    foreach (string item in deptList)
                    {
                        // Each authorized root is added before its subtree is walked.
                        deptIdAuthList.Add(item);
                        await GetDeptIdList(item, dingTalkToken);
                    }
                }
                // Users granted directly, outside any authorized department, are collected here
                // for GetUser.
                userIdAuthList.AddRange(dingAuthScopeRes.auth_org_scopes.authed_user);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("钉钉获取授权部门集合出错:{0}||{1}", ex, DateTime.Now));
            }
        }
        /// <summary>
        /// 获取部门
        /// </summary>
        /// <returns></returns>
        public override async Task GetDepartment()
        {
            try
            {
                // Fresh lists for each run, so ids gathered by an earlier run are not fetched
                // again.
                deptIdAuthList = new List<string>();
                userIdAuthList = new List<string>();
                string dingTalkToken = await GetDingToken();
                if (string.IsNullOrWhiteSpace(dingTalkToken))
                {
                    throw new Exception(string.Format("钉钉获取token出错||{0}", DateTime.Now));
                }
                await GetDingTalkAuthScope();
                // Queues a notice to the sync log that a user's first authorized department is
                // taken as the main one.
                ConcurrentQueueHelper<SyncMessageInfo>.Append(new SyncMessageInfo()
                {
                    SyncName = _orgSyncSetting.ServiceName ?? "",
                    Message = "注意: 钉钉平台下用户详情存在多部门关联字段,但因无法确认主 / 副职位关系,此处默认按照返回顺序进行主副区分,有需要请自行处理"
                });
                foreach (string deptIdItem in deptIdAuthList)
                {
                    // Departments are fetched one request at a time, in the order the scope walk
                    // produced.
                    var uri = $"https://oapi.dingtalk.com/topapi/v2/department/get?access_token={dingTalkToken}";
                    var dataParam = new Dictionary<string, object>();
                    dataParam.Add("dept_id", deptIdItem);
                    var result = await _dockingHttpClient.PostAsync(uri, new StringContent(JsonConvert.SerializeObject(dataParam), Encoding.UTF8, "application/json"));
                    DingTalkDeptInfo dingDepInfo = JsonConvert.DeserializeObject<DingTalkDeptInfo>(result?.ToString() ?? "");
                    if (dingDepInfo != null && dingDepInfo.errcode == 0)
                    {
                        var deptInfo = dingDepInfo.result;
                        string DeptId = $"{deptInfo.dept_id}";
                        // A department's users are fetched only when AddStorageDepartment returns
                        // true. A parent_id of 0 becomes a null ParentId, marking a top-level
                        // department.
                        if (AddStorageDepartment(new StorageDepartmentDto()
                        {
                            Code = DeptId,
                            Name = deptInfo.name,
                            ParentId = deptInfo.parent_id == 0 ? null : $"{deptInfo.parent_id}",
                        }))
                            await GetDingtalkUserIdByDeptId(deptInfo.dept_id.ToString() ?? "");
                    }
                    else
                    {
                        // One failed department lookup aborts the whole run, and the outer catch
                        // wraps the error again.
                        throw new Exception(string.Format("钉钉部门组织获取异常,详情信息:{0}||{1}", JsonConvert.SerializeObject(result), DateTime.Now));
                    }
                }
                return;
            }
            catch (Exception err)
            {
                throw new Exception(string.Format("钉钉组织同步-组织信息获取失败:{0}||{1}", err, DateTime.Now));
            }
        }

        /// <summary>
        /// 获取岗位信息
        /// </summary>
        /// <returns></returns>
        public async override Task GetPosition()
        {

        }
        /// <summary>
        /// 根据部门Id获取部门人员Id列表
        /// </summary>
        /// <param name="deptId"></param>
        /// <returns></returns>
        private async Task GetDingtalkUserIdByDeptId(string deptId)
        {
            try
            {
                // The token is requested again for every department, which normally returns the
                // cached value.
                string dingTalkToken = await GetDingToken();
                if (string.IsNullOrWhiteSpace(dingTalkToken))
                {
                    throw new Exception(string.Format("钉钉获取token出错||{0}", DateTime.Now));
                }
                Dictionary<string, Object> dictionaryContent = new Dictionary<string, object>();
                dictionaryContent.Add("dept_id", deptId);
                string userListUri = $"https://oapi.dingtalk.com/topapi/user/listid?access_token={dingTalkToken}";
                // A null body or a missing result falls back to an empty list, so the department
                // simply yields no users.
                List<string> userIdLists = JsonConvert.DeserializeObject<userIdModel>((await _dockingHttpClient.PostAsync(userListUri, new StringContent(JsonConvert.SerializeObject(dictionaryContent), Encoding.UTF8, "application/json")))?.ToString() ?? "")?.result?.userid_list ?? new List<string>();
                foreach (var item in userIdLists)
                {
                    // Users are fetched one at a time, so a user in several stored departments is
                    // fetched once per department.
                    await GetUserDetailInfoByUserId(item);
                }
                return;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("钉钉部门下用户列表获取失败,错误信息：{0}||{1}", ex, DateTime.Now));
            }
        }

        /// <summary>
        /// 获取用户详情
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        private async Task GetUserDetailInfoByUserId(string userId)
        {
            try
            {
                string dingTalkToken = await GetDingToken();
                if (string.IsNullOrWhiteSpace(dingTalkToken))
                {
                    throw new Exception(string.Format("钉钉获取token出错|{0}", DateTime.Now));
                }
                // The top department and its master position are the fallback for users outside
                // every authorized department. They are looked up anew for each user.
                EcmDepartmentDto topDepartmentInfo = await _departmentService.GetTopDepartmentAsync();
                EcmPositionDto topPositionInfo = await _positionService.GetPositionByIdAsync(topDepartmentInfo.MasterPositionId);
                Dictionary<string, Object> dictionaryContent = new Dictionary<string, object>();
                string requestUrl = $"https://oapi.dingtalk.com/topapi/v2/user/get?access_token={dingTalkToken}";
                dictionaryContent.Add("userid", userId);
                dictionaryContent.Add("language", "zh_CN");
                var result = await _dockingHttpClient.PostAsync(requestUrl, new StringContent(JsonConvert.SerializeObject(dictionaryContent), Encoding.UTF8, "application/json"));
                dingUserDetailModel userDetailInfo = JsonConvert.DeserializeObject<dingUserDetailModel>(result?.ToString() ?? "");
                if (userDetailInfo != null && userDetailInfo.errcode == 0)
                {
                    userDetail userDetail = userDetailInfo.result;
                    bool isMainDept = false;
                    List<string> deptIdItems = new List<string>();
                    // Keeps only the user's departments that are in the authorized list, in
                    // DingTalk's order; isMainDept records whether any matched.
                    foreach (int item in userDetail.dept_id_list)
                    {
                        string deptIdItem = $"{item}";
                        if (deptIdAuthList.Where(x => x == deptIdItem).FirstOrDefault() != null)
                        {
                            isMainDept = true;
                            deptIdItems.Add(deptIdItem);
                        }
                    }
                    //用户部门包括授权部门
                    foreach (var deptIdItem in deptIdItems)
                    {
                        string userDeptId = deptIdItem ?? "";
                        // The first kept department is main and the rest are secondary. For
                        // example, dept_id_list 5, 7, 9 with 7 and 9 authorized gives 7 as main, 9
                        // as secondary, and DepartmentCode 7.
                        AddStorageUserPosition(new StorageUserPositionDto()
                        {
                            IsMain = deptIdItem == deptIdItems[0],
                            OrgCode = userDeptId,
                            UserCode = userDetail.userid.ToLower()
                        });
                    }
                    //用户部门不包括授权部门
                    if (!isMainDept)
                    {
                        // With no authorized department, the user is attached as main to the top
                        // department's master position, and DepartmentCode becomes the top
                        // department's code.
                        AddStorageUserPosition(new StorageUserPositionDto()
                        {
                            IsMain = true,
                            OrgCode = topPositionInfo.Code,
                            UserCode = userDetail.userid.ToLower()
                        });
                    }
                    // The account is the mobile number when one is present, otherwise the
                    // lowercased user id, which also serves as the code and the third-party id.
                    string account = userId.ToLower();
                    if (!string.IsNullOrWhiteSpace(userDetail.mobile))
                    {
                        account = userDetail.mobile;
                    }

                    // Gender is sent as 0 and status as normal for every user, since nothing in
                    // the detail is mapped to them.
                    AddStorageUser(new StorageUserDto()
                    {
                        UserAccount = account,  //用户账号(钉钉暂无账号，取手机号)
                        UserEmail = userDetail.email, //钉钉email为非必须属性
                        UserCode = userId.ToLower(),
                        DepartmentCode = isMainDept == false ? topDepartmentInfo.Code : deptIdItems[0] ?? "",//用户钉钉部门默认主部门
                        UserFax = "",
                        UserGender = 0,
                        UserName = userDetail.name,
                        UserThirdPartId = userId.ToLower(),
                        UserMobile = userDetail.mobile,
                        UserRemark = "",
                        UserStatus = UserStatus.Normal,
                        UserTelephone = userDetail.telephone,
                    });

                }
                else
                {
                    // A failed detail request throws, which in turn aborts the caller's department
                    // loop.
                    throw new Exception(string.Format("钉钉用户组织获取异常,详情信息:{0}||{1}", JsonConvert.SerializeObject(result), DateTime.Now));
                }
                return;

            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 获取人员
        /// </summary>
        /// <returns></returns>
        public override async Task GetUser()
        {
            // Relies on the userIdAuthList filled during GetDepartment; run on its own, it fetches
            // nothing.
            foreach (string item1 in userIdAuthList)
            {
                await GetUserDetailInfoByUserId(item1);
            }
        }

        /// <summary>
        /// 获取人员组
        /// </summary>
        /// <returns></returns>
        public override async Task GetUserGroup()
        {

        }

        public override async Task GetUserPosition()
        {

        }
    }
}
