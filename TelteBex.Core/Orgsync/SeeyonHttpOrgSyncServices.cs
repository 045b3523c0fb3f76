/*
 * Pulls a Seeyon OA organisation tree over its REST API into the storage buffers of
 * BaseOrgSyncService. OrgSyncInit must run first, because it sets the logger, the base URL and the
 * token that every later request carries as a query parameter. GetDepartment stores active
 * top-level units, their sub-units and each unit's departments, and records every stored id in
 * deptidList. GetUser then walks deptidList, so it finds users only under ids that GetDepartment
 * recorded on the same instance. Positions, user groups and user positions are not loaded.
 */
using CentralOrgSync.Model;
using Furion;
using Furion.DependencyInjection;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Api.Orgsync;
using TelteBex.Core.Orgsync.EcmService;
using TelteBex.Data;
using TelteBex.Data.Third;
using TelteBex.Entity;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TelteBex.Core.Orgsync
{
    public class SeeyonHttpOrgSyncServices : BaseOrgSyncService, IOrgSyncServices, ITransient, IPrivateDependency
    {
        #region RestFul 接口地址
        /// <summary>
        /// Assigned in OrgSyncInit rather than the constructor, so it is null until OrgSyncInit has
        /// run.
        /// </summary>
        private ILogger<SeeyonHttpOrgSyncServices> _logger;
        /// <summary>
        /// Paths appended to BaseUrl. The token path takes app id and secret as path segments; the
        /// others take a unit id and get the token as a query parameter.
        /// </summary>
        private readonly string GetTokenAddress = "/seeyon/rest/token/";
        private readonly string GetCompanyAddress = "/seeyon/rest/orgAccounts";
        private readonly string GetSecondCompanyAddress = "/seeyon/rest/orgAccounts/";
        /// <summary>
        /// The department and member paths are paged with pageNo and pageSize=1000 in the loops
        /// below.
        /// </summary>
        private readonly string GetDeptAdress = "/seeyon/rest/orgDepartments/all/";
        private readonly string GetUserAdress = "/seeyon/rest/orgMembers/all/";

        #endregion

        public SeeyonHttpOrgSyncServices(ThirdDatabaseProvider thirdDatabaseProvider, DepartmentService departmentService, PositionService positionService, AppIntegrationDataProvider appIntegrationDataProvider, UserService userService, IDockingHttpClient dockingHttpClient, AuthenticationService authenticationService, UserPositionDataProvirder userPositionDataProvirder, UserGroupDataProvider userGroupDataProvider, SyncOrganizationProvider syncOrganizationProvider, AppSettinsService appSettinsService, ExecuteOrgSyncService executeOrgSyncService) : base(thirdDatabaseProvider, departmentService, positionService, appIntegrationDataProvider, userService, dockingHttpClient, authenticationService, userPositionDataProvirder, userGroupDataProvider, syncOrganizationProvider, appSettinsService, executeOrgSyncService)
        {
        }

        /// <summary>
        /// Raw token string set by OrgSyncInit and read by GetDepartment and GetUser; it stays
        /// empty until init runs.
        /// </summary>
        string _thirdToken = "";
        string BaseUrl = "";

        public override async Task OrgSyncInit()
        {
            _logger = App.GetService<ILogger<SeeyonHttpOrgSyncServices>>();
            BaseUrl = _orgSyncSetting.BaseUrl;
            // No address can be built without a base URL, so init fails before any request is
            // made.
            if (string.IsNullOrEmpty(BaseUrl))
            {
                throw new Exception("致远oa 同步参数没有配 SeeyonGetTokenUrl");
            }
            var url = BaseUrl + GetTokenAddress + _orgSyncSetting.Appid + "/" + _orgSyncSetting.AppSecret;
            // The same address without the secret, used only in the log lines.
            var logUrl = BaseUrl + GetTokenAddress + _orgSyncSetting.Appid;

            _logger.LogInformation($"SeeyonHttpOrgSyncServices-致远 -初始化 start。。。。 {logUrl} ,ManagedThreadId:{Thread.CurrentThread.ManagedThreadId}");
            var resdata = await _dockingHttpClient.GetAsync(url, null);
            // The response object is cast directly to string as the token; a response that is not
            // a string throws InvalidCastException here.
            _thirdToken = (string)resdata;

            _logger.LogInformation($"SeeyonHttpOrgSyncServices-致远 -初始化end。。。。 {logUrl} ,ManagedThreadId:{Thread.CurrentThread.ManagedThreadId}");

        }

        public override async Task GetDepartment()
        {
            var GetComAddress = BaseUrl + GetCompanyAddress + "?token=" + _thirdToken;

            _logger.LogInformation("SeeyonHttpOrgSyncServices-致远 GetDepartment ...start " + GetComAddress);
            var resdata = await _dockingHttpClient.GetAsync(GetComAddress, null);
            List<CompanyInfo> commodel = new List<CompanyInfo>();
            // The camel-case resolver maps the JSON member names onto CompanyInfo, and null JSON
            // values leave property defaults in place.
            commodel = JsonConvert.DeserializeObject<List<CompanyInfo>>(resdata?.ToString() ?? "", new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            });
            // Only units with status 1 are stored, as roots with an empty ParentId. Their ids go
            // into deptidList so the sub-unit check below can tell that they are already stored.
            commodel.ForEach(item =>
            {
                if (item.status != 1)
                {
                    return;
                }
                AddStorageDepartment(new StorageDepartmentDto
                {
                    Code = item.id,
                    Name = item.name,
                    Sort = item.sortId,
                    ParentId = ""
                });
                deptidList.Add(item.id);
            });

            // i counts every unit and department handled, across all loops, against maxnum. With
            // int.MaxValue the cap is not reached in practice. The returns in the foreach loops
            // end the whole method.
            int i = 0;
            int maxnum = int.MaxValue;
            foreach (var item in commodel)
            {
                if (item.status == 1)
                {
                    try
                    {
                        i++;
                        if (i > maxnum)
                        {
                            return;
                        }

                        // Each active top-level unit is asked for its list of sub-units.
                        var secondAddress = BaseUrl + GetSecondCompanyAddress + item.id + "?token=" + _thirdToken;
                        _logger.LogDebug("GetDepartment 获取子级单位地址 " + secondAddress + "," + item.fullName);
                        var secondres = await _dockingHttpClient.GetAsync(secondAddress, null);
                        // No settings are passed here, but Json.NET matches property names
                        // case-insensitively when deserializing.
                        var secondcom = JsonConvert.DeserializeObject<List<CompanyInfo>>(secondres?.ToString() ?? "");
                        _logger.LogDebug($"GetDepartment 获取子级单位地址 {secondAddress},{item.fullName},{secondcom.Count}");
                        foreach (var subitem in secondcom)
                        {
                            try
                            {

                                i++;
                                if (i > maxnum)
                                {
                                    return;
                                }
                                // Three cases: an unseen id is stored with its superior as parent
                                // and then has its departments loaded. An id already seen that is
                                // not a top-level unit was handled under another unit and is
                                // skipped. An id already seen that is a top-level unit falls
                                // through so that its departments are loaded once.
                                if (!deptidList.Contains(subitem.id))
                                {
                                    AddStorageDepartment(new StorageDepartmentDto
                                    {
                                        Code = subitem.id,
                                        Name = subitem.fullName,
                                        Sort = subitem.sortId,
                                        ParentId = subitem.superior
                                    });
                                    deptidList.Add(subitem.id);
                                }
                                else if (!commodel.Any(c => c.id == subitem.id))
                                {
                                    //已作为子级单位取过部门；顶级单位还没有取过
                                    continue;
                                }
                                List<CompanyInfo> list = new List<CompanyInfo>();
                                // The paging loop repeats while the previous page was full. For
                                // example, 2350 departments come back as 1000, 1000 and 350, and
                                // the loop stops after page 3. If an exact 1000 is followed by an
                                // empty page, one extra request is made.
                                for (int pageNo = 1; pageNo == 1 || list.Count >= 1000; pageNo++)
                                {
                                    var subaddress = BaseUrl + GetDeptAdress + subitem.id + "?token=" + _thirdToken + "&pageNo=" + pageNo + "&pageSize=1000";
                                    var subresdata = await _dockingHttpClient.GetAsync(subaddress, null);
                                    // list is replaced on each page, so the loop condition sees
                                    // only the latest page's count.
                                    list = JsonConvert.DeserializeObject<List<CompanyInfo>>(subresdata?.ToString() ?? "");
                                    _logger.LogDebug($"GetDepartment 获取子级单位地址 下面的部门获取部门 " + secondAddress + "," + item.fullName + "," + secondcom.Count + "," + subaddress + ", 部门：" + list.Count);
                                    list.ForEach((threaditem) =>
                                    {
                                        // Inside this lambda, return only skips the current item;
                                        // the other items on the page are still processed.
                                        i++;
                                        if (i > maxnum)
                                        {
                                            return;
                                        }
                                        // Every department on the page is passed to storage;
                                        // deptidList only keeps each id once.
                                        AddStorageDepartment(new StorageDepartmentDto
                                        {
                                            Code = threaditem.id,
                                            Name = threaditem.fullName,
                                            Sort = threaditem.sortId,
                                            ParentId = threaditem.superior
                                        });
                                        if (!deptidList.Contains(threaditem.id))
                                        {
                                            deptidList.Add(threaditem.id);
                                        }
                                    });
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure under one sub-unit is logged, and the next sub-unit is
                                // still processed.
                                _logger.LogError("志远同步部门 子级单位  下面的部门获取部门报错  " + subitem.id + "," + subitem.fullName + " " + ex.ToString());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure fetching a unit's sub-unit list is logged, and that unit is
                        // skipped.
                        _logger.LogError("志远同步部门报错  " + item.id + "," + item.fullName + " " + ex.ToString());
                    }
                }
            }


        }

        /// <summary>
        /// Positions are not loaded from Seeyon.
        /// </summary>
        public override async Task GetPosition()
        {
            return;
        }

        /// <summary>
        /// Filled by GetDepartment and read by GetUser on the same instance. Departments stored by
        /// GetDepartment appear here, and users are fetched only for these ids.
        /// </summary>
        List<string> deptidList = new List<string>();

        public override async Task GetUser()
        {
            int i = 0;
            int max = int.MaxValue;
            _logger.LogInformation($"SeeyonHttpOrgSyncServices-致远 GetUser ...start {deptidList.Count}");
            // Reverses the list in place, so ids added last are queried first. Calling GetUser
            // twice would flip the order back.
            deptidList.Reverse();
            foreach (var item in deptidList)
            {
                i++;
                if (i > max)
                {
                    break;
                }
                _logger.LogDebug($"SeeyonHttpOrgSyncServices-致远 GetUser ...start {i}/{deptidList.Count}");

                List<ThirdUserInfo> list = new List<ThirdUserInfo>();
                // Same paging rule as for departments: the next page is fetched only if the
                // previous page returned at least 1000 users.
                for (int pageNo = 1; pageNo == 1 || list.Count >= 1000; pageNo++)
                {
                    var userAdress = BaseUrl + GetUserAdress + item + "?token=" + _thirdToken + "&pageNo=" + pageNo + "&pageSize=1000";
                    try
                    {
                        _logger.LogDebug("userAdress:" + userAdress);
                        var userresdata = await _dockingHttpClient.GetAsync(userAdress, null);
                        list = JsonConvert.DeserializeObject<List<ThirdUserInfo>>(userresdata?.ToString() ?? "");
                        _logger.LogDebug($"userAdress:{userAdress},userlist:{list.Count},前10用户:{string.Join(" ", list.Take(10).Select(q => q.loginName))}");
                        foreach (var user in list)
                        {
                            // Users that are not valid are logged and not stored.
                            if (!user.isValid)
                            {
                                _logger.LogDebug($"SeeyonHttpOrgSyncServices-致远 GetUser ...start {i}/{deptidList.Count},{user.loginName} 跳过");
                                continue;
                            }
                            else
                            {
                                _logger.LogDebug($"userAdress:{userAdress}，{user.orgDepartmentId == item},x:{item},orgDepartmentId:{user.orgDepartmentId},loginName:{user.loginName}");
                            }
                            // loginName fills account, code, name and third-party id. The
                            // department comes from the user's own orgDepartmentId, not from the
                            // queried id item, which the preceding log compares.
                            AddStorageUser(new StorageUserDto
                            {
                                UserAccount = user.loginName,
                                UserEmail = "",
                                UserCode = user.loginName,
                                DepartmentCode = user.orgDepartmentId,
                                UserFax = "",
                                UserGender = 0,
                                UserName = user.loginName,
                                UserThirdPartId = user.loginName,
                                UserMobile = "",
                                UserRemark = "",
                                UserStatus = UserStatus.Enable,
                                UserTelephone = "",
                            });

                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(userAdress + " ee:" + ex.ToString());
                        // A failed page ends paging for this department only; the outer loop moves
                        // on to the next id.
                        break;
                    }
                }
            }
        }

        public override async Task GetUserGroup()
        {
            // User groups are not loaded from Seeyon.
            return;
           
        }

        public override async Task GetUserPosition()
        {
            // User positions are not loaded from Seeyon.
            return;
        }
    }
}
