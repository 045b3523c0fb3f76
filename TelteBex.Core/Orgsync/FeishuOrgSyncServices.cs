/*
 * Pulls departments and their users from the open platform's contact API and passes them to the
 * base class's storage methods. GetDepartment pages through departments under root id 0 and stores
 * each one. For each department whose store succeeds, it calls GetFeishuUserByDeptId to page
 * through that department's users. Both loops fetch an access token through GetFeishuToken before
 * every page; the token is cached per app id for one hour and copied into a static field. Paging
 * follows page_token until a response has none, and GetUser, GetPosition, GetUserGroup and
 * GetUserPosition are empty, so users arrive only through GetDepartment.
 */
using Furion;
using Furion.DependencyInjection;
using TelteBex.Api.Orgsync;
using TelteBex.Core.Orgsync.EcmService;
using TelteBex.Core.ThirdDto;
using static TelteBex.Core.ThirdDto.FlybookResultModel;
using UserStatus = TelteBex.Entity.UserStatus;
using TelteBex.Data;
using TelteBex.Data.Third;
using TelteBex.Entity;
using TelteBex.Extensions;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using static TelteBex.Core.Orgsync.EcmService.ExecuteOrgSyncService;
using TelteBex.Api;
using TelteBex.Api.DockingHttpClient;

namespace TelteBex.Core.Orgsync
{
    /// <summary>
    /// 飞书接口
    /// </summary>
    public class FeishuOrgSyncServices : BaseOrgSyncService, IOrgSyncServices, ITransient
    {
        /// <summary>
        /// FeishuToken is static, so all instances share the last fetched token. Each loop
        /// overwrites it before every request.
        /// </summary>
        static string FeishuToken = "";
        /// <summary>
        /// Resolved once through Furion's App.GetService when the type is first used, rather than
        /// injected through the constructor.
        /// </summary>
        static Microsoft.Extensions.Caching.Memory.IMemoryCache _memoryCache = App.GetService<IMemoryCache>();
        public FeishuOrgSyncServices(
            ThirdDatabaseProvider thirdDatabaseProvider,
            DepartmentService departmentService,
            PositionService positionService,
            AppIntegrationDataProvider appIntegrationDataProvider,
            UserService userService,
            IDockingHttpClient dockingHttpClient,
            AuthenticationService authenticationService,
            UserPositionDataProvirder userPositionDataProvirder,
            UserGroupDataProvider userGroupDataProvider,
            SyncOrganizationProvider syncOrganizationProvider,
            AppSettinsService appSettinsService,
            ExecuteOrgSyncService executeOrgSyncService) :
            base(thirdDatabaseProvider, departmentService, positionService, appIntegrationDataProvider, userService, dockingHttpClient
                , authenticationService, userPositionDataProvirder, userGroupDataProvider, syncOrganizationProvider, appSettinsService, executeOrgSyncService)
        {

        }
        /// <summary>
        /// 获取飞书token
        /// </summary>
        /// <returns></returns>
        private async Task<string> GetFeishuToken()
        {
            var appId = _orgSyncSetting.Appid;
            var appSecret = _orgSyncSetting.AppSecret;

            var reqParameter = new
            {
                app_id = appId,
                app_secret = appSecret,
            };

            //飞书开放平台获取身份token

            var reqResult = new tokenResult();
            // The key includes the app id, so different app credentials keep separate cached
            // tokens.
            var cacheKey = "FEISHUACCESSTOKEN_" + appId;

            try
            {
                // A cached token is returned without any request. The cache entry expires one hour
                // after it was set.
                var exitToken = _memoryCache.TryGetValue<string>(cacheKey, out string cacheToken);
                if (exitToken)
                {
                    return cacheToken;
                }

                var requestBody = JsonConvert.SerializeObject(reqParameter);
                // The app id and secret are posted as a JSON body to the internal tenant access
                // token endpoint.
                var result = await _dockingHttpClient.PostAsync("https://open.feishu.cn/open-apis/auth/v3/tenant_access_token/internal", new StringContent(requestBody, Encoding.UTF8, "application/json"));
                reqResult = JsonConvert.DeserializeObject<tokenResult>(result != null ? result.ToString() : null);

                // Only code 0 counts as success. Any other code returns an empty string, which
                // both callers treat as an error and throw on.
                if (reqResult != null && reqResult.code == 0)
                {
                    _memoryCache.Set(cacheKey, reqResult.tenant_access_token, DateTime.Now.AddHours(1));

                    return reqResult.tenant_access_token;
                }
                else
                {
                    return "";
                }

            }
            catch (Exception e)
            {
                // If the failure happened before deserialization, reqResult is still the empty
                // tokenResult created above.
                throw new Exception($"飞书获取token信息出错:{e}||{JsonConvert.SerializeObject(reqResult)}||{DateTime.Now}");
            }
        }

        public async override Task OrgSyncInit()
        {
        }
        /// <summary>
        /// 组织部门
        /// </summary>
        /// <returns></returns>
        public async override Task GetDepartment()
        {
            //飞书获取方式
            //1.指定父部门id，递归查询所有子部门
            //2.获取顶层部门，然后递归查询子部门（层级较少，推荐）
            try
            {
                // pageToken is empty for the first request and is then carried over from each
                // response.
                var pageToken = "";
                // With a page size of 1, each request carries at most one department, so the loop
                // makes one call per department.
                var pagesize = 1;

                while (true)
                {
                    //获取token
                    FeishuToken = await GetFeishuToken();
                    // The token is re-read on every page: a cached token is reused, and an expired
                    // cache entry triggers a new token request in the middle of the loop.
                    if (string.IsNullOrWhiteSpace(FeishuToken))
                    {
                        throw new Exception($"飞书平台获取身份Token出错,请检查凭证信息||{DateTime.Now}");
                    }
                    // This notice is queued once per page, not once per run.
                    ConcurrentQueueHelper<SyncMessageInfo>.Append(new SyncMessageInfo
                    {
                        SyncName = _orgSyncSetting.ServiceName ?? "",
                        Message = $"飞书组织同步默认不同步根部门下的用户,有需要请调整代码",
                    });
                    var token = $"Bearer {FeishuToken}";
                    // Departments are listed under root id 0 with fetch_child=true, and this
                    // method does not recurse itself.
                    var topDeptCode = "0";

                    var deptListUrl = $"https://open.feishu.cn/open-apis/contact/v3/departments?page_size={pagesize}&fetch_child=true&department_id_type=department_id&parent_department_id={topDeptCode}";
                    // page_token is appended only after the first page.
                    if (!string.IsNullOrWhiteSpace(pageToken))
                    {
                        deptListUrl += $"&page_token={pageToken}";
                    }
                    Dictionary<string, string?> apiHeaders = new Dictionary<string, string?>();
                    apiHeaders.Add("Authorization", token);
                    //获取子部门
                    var result = await _dockingHttpClient.GetAsync(deptListUrl, null, apiHeaders);
                    var FlyBookDeptInfo = JsonConvert.DeserializeObject<FlybookDeptModel>(result.ToString());
                    //业务处理
                    if (FlyBookDeptInfo != null && FlyBookDeptInfo.Code == 0)
                    {
                        var hasMore = FlyBookDeptInfo.Data.has_more;
                        var itemsItems = FlyBookDeptInfo.Data.items;
                        foreach (var item in itemsItems)
                        {
                            // A parent code of "0" becomes null and marks a root, a null parent
                            // becomes an empty string, and any other value is kept as is.
                            var dept = new StorageDepartmentDto
                            {
                                Code = item.dept_code,
                                Name = item.dept_name,
                                ParentId = item.dept_parent_code == "0" ? null : item.dept_parent_code ?? ""
                            };
                            //添加部门信息
                            var isAddSucc = AddStorageDepartment(dept);
                            // Users are fetched only for departments that AddStorageDepartment
                            // accepted, one department at a time, inside the department loop.
                            if (isAddSucc)
                            {
                                await GetFeishuUserByDeptId(item.dept_code);
                            }
                        }

                        // Paging stops as soon as a response carries no page_token.
                        if (!string.IsNullOrWhiteSpace(FlyBookDeptInfo.Data.page_token))
                        {
                            pageToken = FlyBookDeptInfo.Data.page_token;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        // A null body or non-zero code aborts department sync. The catch below
                        // then wraps this exception again, so its message is nested twice.
                        throw new Exception($"飞书部门组织获取异常,详情信息:{JsonConvert.SerializeObject(FlyBookDeptInfo)}||{DateTime.Now}");
                    }
                  
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"飞书部门获取消息出错:{ex}||{DateTime.Now}");
            }

        }
        /// <summary>
        /// 获取岗位
        /// </summary>
        /// <returns></returns>
        public async override Task GetPosition()
        {
        }
        /// <summary>
        /// 查询用户
        /// </summary>
        /// <returns></returns>
        private async Task GetFeishuUserByDeptId(string deptId)
        {
            try
            {
                // page_token starts empty and is carried between pages of this department only.
                var page_token = "";
                // userNum counts the users that AddStorageUser accepted for this department.
                int userNum = 0;
                while (true)
                {
                    //获取token
                    FeishuToken = await GetFeishuToken();
                    if (string.IsNullOrWhiteSpace(FeishuToken))
                    {
                        throw new Exception($"飞书平台获取身份Token出错,请检查凭证信息||{DateTime.Now}");
                    }
                    //获取用户
                    var pagesize = 1;
                    var token = $"Bearer {FeishuToken}";
                    Dictionary<string, string?> apiHeaders = new Dictionary<string, string?>();
                    apiHeaders.Add("Authorization", token);
                    var userUrl = $"https://open.feishu.cn/open-apis/contact/v3/users?page_size={pagesize}&department_id_type=department_id&department_id={deptId}";
                    if (!string.IsNullOrWhiteSpace(page_token))
                    {
                        userUrl += $"&page_token={page_token}";
                    }
                    var userResult = await _dockingHttpClient.GetEntityAsync<flybookUserModel>(userUrl, null, apiHeaders);

                    // A null items list is treated as a failure and throws, even when the code is
                    // 0.
                    if (userResult != null && userResult.code == 0 && userResult.data.items != null)
                    {
                        var userHasMore = userResult.data.has_more;
                        var userItems = userResult.data.items;

                        foreach (var user in userItems)
                        {
                            // A user whose is_activated is false is stored as 离职.
                            var userActve = user.status.is_activated ? UserStatus.正常 : UserStatus.离职;
                            //添加用户信息
                            bool isAddSucc = AddStorageUser(new StorageUserDto
                            {
                                UserAccount = user.user_id?.ToLower(),
                                UserEmail = user.email,
                                UserCode = user.user_id ?? "",
                                DepartmentCode = user.department_ids[0] ?? "",
                                UserFax = "",
                                UserGender = user.gender != 2 ? 1 : 2,
                                UserName = user.name,
                                UserThirdPartId = user.user_id ?? "",
                                UserMobile = user.mobile,
                                UserRemark = "",
                                UserStatus = userActve,
                                UserTelephone = "",
                            });
                            if (isAddSucc)
                            {
                                userNum += 1;
                            }
                        }
                        // The same stop rule as for departments applies: a response without
                        // page_token ends this department's loop.
                        if (!string.IsNullOrWhiteSpace(userResult.data.page_token))
                        {
                            page_token = userResult.data.page_token;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        throw new Exception($"飞书用户组织获取异常,详情信息:{JsonConvert.SerializeObject(userResult)}||{DateTime.Now}");
                    }
                }

            }
            catch (Exception e)
            {
                // Because this method runs inside GetDepartment's try block, its exception is
                // caught there and wrapped once more.
                throw new Exception($"飞书组织信息-用户获取失败 错误信息:{e}||{DateTime.Now}");
            }
        }
        /// <summary>
        /// 组织用户
        /// </summary>
        /// <returns></returns>
        public async override Task GetUser()
        {

        }
        /// <summary>
        /// 组织岗位
        /// </summary>
        /// <returns></returns>
        public async override Task GetUserGroup()
        {
        }
        /// <summary>
        /// 获取用戶和岗位关系
        /// </summary>
        /// <returns></returns>
        public async override Task GetUserPosition()
        {
        }
    }
}
