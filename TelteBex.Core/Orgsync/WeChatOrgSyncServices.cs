/*
 * Loads a WeCom directory through its public API into the storage buffers of BaseOrgSyncService.
 * GetDepartment does all the work: it gets an access token, lists the departments, stores each one
 * and, for each department that storage accepts, loads its members through WechatUserInfoByDeptId.
 * Tokens are kept in a static memory cache keyed by app id for one hour, so calls within that
 * window make no token request. OrgSyncInit and GetUser do nothing, because the token is fetched
 * lazily and users arrive together with their departments.
 */
using Furion;

using Furion.DependencyInjection;
using TelteBex.Api;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Api.DockingHttpClient.Model;
using TelteBex.Api.Orgsync;
using static TelteBex.Core.ThirdDto.WeChatOrganizationModel;
using TelteBex.Core.Orgsync.EcmService;
using TelteBex.Data;
using TelteBex.Data.Third;
using TelteBex.Entity;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace TelteBex.Core.Orgsync
{
    public class WeChatOrgSyncServices : BaseOrgSyncService, IOrgSyncServices, ITransient, IPrivateDependency
    {
        /// <summary>
        /// Static, so it is resolved once when the type is first used and shared by every instance.
        /// </summary>
        static IMemoryCache _memoryCache = App.GetService<IMemoryCache>();

        public WeChatOrgSyncServices(ThirdDatabaseProvider thirdDatabaseProvider, DepartmentService departmentService, PositionService positionService, AppIntegrationDataProvider appIntegrationDataProvider, UserService userService, IDockingHttpClient dockingHttpClient, AuthenticationService authenticationService, UserPositionDataProvirder userPositionDataProvirder, UserGroupDataProvider userGroupDataProvider, SyncOrganizationProvider syncOrganizationProvider,AppSettinsService appSettinsService, ExecuteOrgSyncService executeOrgSyncService) : base(thirdDatabaseProvider, departmentService, positionService, appIntegrationDataProvider, userService, dockingHttpClient, authenticationService, userPositionDataProvirder, userGroupDataProvider, syncOrganizationProvider,appSettinsService, executeOrgSyncService)
        {

        }

        /// <summary>
        /// 获取AccessToken
        /// </summary>
        /// <returns></returns>
        private async Task<string> GetWeChatAccessToken()
        {
            object responseBody = null;
            var appId = _orgSyncSetting.Appid;
            var secret = _orgSyncSetting.AppSecret;
            // The key includes the app id, so different corporate ids do not share a cached token.
            string wxTokenKey = $"WENXINACCESSTOKEN_{appId}";
            try
            {
                string result = null;
                // On a cache hit the token is returned without any request.
                if (_memoryCache.TryGetValue<string>(wxTokenKey, out result))
                {
                    return result;
                }
                string WXTokenURL = $"https://qyapi.weixin.qq.com/cgi-bin/gettoken?corpid={appId}&corpsecret={secret}";
                responseBody = await _dockingHttpClient.GetAsync(WXTokenURL, null);
                WeChatAccessToken wx = JsonConvert.DeserializeObject<WeChatAccessToken>(responseBody.ToString());
                // Only a response with errcode 0 is cached, with an absolute expiry one hour from
                // now.
                if (wx != null && wx.errcode == 0)
                {
                    _memoryCache.Set(wxTokenKey, wx.access_token, DateTime.Now.AddHours(1));
                    return wx.access_token;
                }
                else
                {
                    // A failed token response returns an empty string, and callers treat empty or
                    // whitespace as failure.
                    return "";
                }
            }
            catch (Exception e)
            {
                // The response body is appended to help diagnosis; it is still null if the request
                // itself threw.
                throw new Exception($"企业微信获取token信息出错:{e}||{responseBody}||{DateTime.Now}");
            }
        }

        public override async Task OrgSyncInit()
        {

        }

        /// <summary>
        /// 同步组织结构
        /// </summary>
        /// <returns></returns>
        public override async Task GetDepartment()
        {
            try
            {
                var token = await GetWeChatAccessToken();

                if (string.IsNullOrWhiteSpace(token))
                {
                    throw new Exception($"企业微信获取token信息出错||{DateTime.Now}");
                }

                //计数器
                int deptNum = 0;
                string strUrl = $"https://qyapi.weixin.qq.com/cgi-bin/department/list?access_token={token}";
                var model = await _dockingHttpClient.GetEntityAsync<WeChatDepartment>(strUrl, null);
                if (model != null && model.errcode == 0)
                {
                    var result = model.department;
                    if (result != null)
                    {
                        foreach (var item in result)
                        {
                            //同步组织结构
                            var orgInfo = new StorageDepartmentDto
                            {
                                Code = $"{(item.id) + ""}",
                                Name = item.name,
                            };
                            //这种表达式更加强调的是根节点单位。“没有父级部门ID了为根”
                            orgInfo.ParentId = item.parentid != 0 ? $"{(item.parentid) + ""}" : null;
                            var aa = AddStorageDepartment(orgInfo);
                            // Members are fetched only when storage accepts the department, and
                            // deptNum counts those departments.
                            if (aa)
                            {
                                deptNum += 1;
                                //根据部门获取人员
                                await WechatUserInfoByDeptId($"{(item.id) + ""}");
                            }
                        }
                    }
                }
                else
                {
                    // A non-zero errcode throws. The catch below wraps it again, so the message
                    // nests the first one.
                    throw new Exception($"企业微信部门组织获取异常,详情信息:{JsonConvert.SerializeObject(model)}||{DateTime.Now}");
                }
            }
            catch (Exception e)
            {
                throw new Exception($"企业微信部门组织获取异常,详情信息:{e}||{DateTime.Now}");
            }
        }

        /// <summary>
        /// 暂不实现
        /// </summary>
        /// <returns></returns>
        public override async Task GetPosition()
        {

        }


        /// <summary>
        /// 同步用户
        /// </summary>
        /// <param name="deptId"></param>
        /// <returns></returns>
        private async Task WechatUserInfoByDeptId(string deptId)
        {
            try
            {
                //企业微信同步用户数量
                int userNum = 0;
                // This is usually served from the cache filled during GetDepartment.
                var accessToken = await GetWeChatAccessToken();

                if (string.IsNullOrWhiteSpace(accessToken))
                {
                    // On a missing token, a message is queued and the method returns without
                    // throwing, so the department loop goes on.
                    ConcurrentQueueHelper<SyncMessageInfo>.Append(new SyncMessageInfo() { SyncName = _orgSyncSetting.ServiceName ?? "", Message = "企业微信授权信息获取失败" });
                    return;
                }
                // fetch_child=1 also asks for members of sub-departments, so the same user can
                // come back under several departments.
                int fetchChild = 1;
                string strUrl = $"https://qyapi.weixin.qq.com/cgi-bin/user/list?access_token={accessToken}&department_id={deptId}&fetch_child={fetchChild}";
                var model = await _dockingHttpClient.GetEntityAsync<WeChatUserModel>(strUrl, null);
                if (model != null && model.errcode == 0)
                {
                    var result = model.userlist;
                    foreach (var item in result)
                    {
                        //所属主部门处理
                        var mainDep = item.main_department != 0 ? $"{(item.main_department) + ""}" : "";
                        //在这里，管理员只有主部门。具体详情可看文档
                        if (AddStorageUser(new StorageUserDto
                        {
                            UserAccount = item.userid.ToLower(),
                            UserEmail = item.email,
                            UserCode = item.userid.ToLower(),
                            DepartmentCode = mainDep,
                            UserFax = "",
                            UserGender = item.gender == 2 ? 2 : 1,
                            UserName = item.name,
                            UserThirdPartId = item.userid.ToLower(),
                            UserMobile = item.mobile,
                            UserRemark = "",
                            UserStatus = UserStatus.Enable,
                            UserTelephone = item.telephone,
                        }))
                        {
                            // Extra positions are added only when storage accepted the user.
                            userNum += 1;

                            foreach (var dept in item.department)
                            {
                                // The main department is skipped here because it is already the
                                // user's DepartmentCode; every other listed department becomes a
                                // non-main position.
                                if (dept != item.main_department)
                                {
                                    //同步用户所在部门
                                    var dep = dept != 0 ? $"{(dept) + ""}" : "";
                                    AddStorageUserPosition(new StorageUserPositionDto
                                    {
                                        IsMain = false,
                                        OrgCode = dep,
                                        UserCode = item.userid.ToLower(),
                                    });
                                }
                            }
                        }
                    }
                }
                else
                {
                    throw new Exception($"企业微信用户组织获取异常,详情信息:{JsonConvert.SerializeObject(model)}||{DateTime.Now}");
                }
            }
            catch (Exception e)
            {
                throw new Exception($"企业微信用户组织获取异常,详情信息:{e}||{DateTime.Now}");
            }
        }


        public override async Task GetUser()
        {
            // Users are loaded during GetDepartment, so this returns immediately.
            return;
           
        }

        /// <summary>
        /// 暂不实现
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
