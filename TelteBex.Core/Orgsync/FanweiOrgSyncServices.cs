/*
 * Pulls departments and users from an OA system through the generated HrmService client and passes
 * them to the base class's storage methods. GetDepartment and GetUser each build their own client
 * from BaseUrl. Each then pages through a JSON-string endpoint 1000 records at a time until an
 * empty page comes back, and throws if any response code is not "1". Positions, user groups and
 * user-position links are not fetched, and OrgSyncInit does nothing. Unlike
 * FanweiDataBaseOrgSyncServices, codes are stored without prefixes, using the OA's own department
 * and user ids.
 */
using FanWeiApiService;
using Furion.DependencyInjection;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Api.Orgsync;
using TelteBex.Core.Orgsync.EcmService;
using TelteBex.Core.ThirdDto;
using TelteBex.Data;
using TelteBex.Data.Third;
using TelteBex.Data.ThirdEntity.FanweiEntity;
using TelteBex.Entity;
using TelteBex.Extensions;
using TelteBex.Api;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Polly;
using static TelteBex.Core.Orgsync.EcmService.ExecuteOrgSyncService;

namespace TelteBex.Core.Orgsync
{
    /// <summary>
    /// 泛微OA通过API同步
    /// </summary>
    public class FanweiOrgSyncServices : BaseOrgSyncService, IOrgSyncServices, ITransient
    {
        /// <summary>
        /// The client is rebuilt at the start of GetDepartment and of GetUser, so either method can
        /// run without the other.
        /// </summary>
        private HrmServicePortTypeClient HrmServicePortTypeClient;
        public FanweiOrgSyncServices(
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

        public async override Task OrgSyncInit()
        {

        }

        public async override Task GetDepartment()
        {
            // A trailing slash on BaseUrl is trimmed, so the service path is joined with exactly
            // one slash.
            var url = _orgSyncSetting.BaseUrl.TrimEnd('/');

            HrmServicePortTypeClient = new HrmServicePortTypeClient(HrmServicePortTypeClient.EndpointConfiguration.HrmServiceHttpPort, url + "/services/HrmService");
            // deptUrl appears only in the error message; the request itself goes through the
            // service client.
            var deptUrl = $"/api/hrm/resful/getHrmdepartmentWithPage";
            var pageSize = 1000;
            var pageNum = 0;

            var fanweiDepartmentResults = new List<OADepartment>();
            while (true)
            {

                // The counter is raised before each request, so the first page requested is 1.
                pageNum += 1;
                var departRequestParameter = new
                {
                    pagesize = pageSize,
                    pagenum = pageNum
                };
                var departRequestJson = JsonConvert.SerializeObject(departRequestParameter);
                var departResult = await HrmServicePortTypeClient.getDepartmentInfoWithPageAsync(departRequestJson);
                var fanweiDeptResut = JsonConvert.DeserializeObject<FanweiDepartmentResult>(departResult);
                // Any code other than "1" aborts the method and reports the page that failed.
                // Nothing has been stored at that point, because storing starts only after all
                // pages are fetched.
                if (fanweiDeptResut.code != "1")
                {
                    throw new Exception($"获取泛微部门数据出错,接口地址:{deptUrl},页数:{pageNum}");
                }
                // An empty page ends the loop, so N full pages cost N+1 calls.
                if (fanweiDeptResut.DataList.Count <= 0)
                {
                    break;
                }
                fanweiDepartmentResults.AddRange(fanweiDeptResut.DataList);
            }

            foreach (var fanweiDepartment in fanweiDepartmentResults)
            {
                // A blank supdepid becomes "0", so root departments get ParentId "0" rather than
                // null.
                var parentId = string.IsNullOrWhiteSpace(fanweiDepartment.supdepid) ? "0" : fanweiDepartment.supdepid;

                // Code holds the OA's internal id, which user rows reference by departmentid. The
                // department's own code goes into ThirdPartId.
                AddStorageDepartment(new StorageDepartmentDto
                {
                    Code = fanweiDepartment.id,
                    ParentId = parentId,
                    ThirdPartId = fanweiDepartment.departmentcode,
                    Name = fanweiDepartment.departmentname,

                });
            }
        }


        /// <summary>
        /// 从OA获取岗位数据
        /// </summary>
        /// <returns></returns>
        public async override Task GetPosition()
        {
        }
        /// <summary>
        /// 从OA获取用户数据
        /// </summary>
        /// <returns></returns>
        public async override Task GetUser()
        {
            var url = _orgSyncSetting.BaseUrl.TrimEnd('/');

            HrmServicePortTypeClient = new HrmServicePortTypeClient(HrmServicePortTypeClient.EndpointConfiguration.HrmServiceHttpPort, url + "/services/HrmService");
            var fanweiUsers = new List<FanweiOAUser>();
            var pageSize = 1000;
            var pageNum = 0;
            while (true)
            {
                // Paging works as in GetDepartment: pages start at 1 and run until one is empty,
                // and any code other than "1" throws.
                pageNum += 1;
                var requestParameter = new
                {
                    pagesize = pageSize,
                    pagenum = pageNum
                };

                var fanweiResult = await HrmServicePortTypeClient.getHrmUserInfoWithPageAsync(JsonConvert.SerializeObject(requestParameter));
                var infoResult = JsonConvert.DeserializeObject<FanweiUserInfoResult>(fanweiResult);
                if (infoResult.code != "1")
                {
                    throw new Exception($"获取泛微用户数据出错,页数:{pageNum}");
                }
                if (infoResult.dataList.Count <= 0)
                {
                    break;
                }
                fanweiUsers.AddRange(infoResult.dataList);
            }



            foreach (var user in fanweiUsers)
            {
                // DepartmentCode is the raw departmentid, matching the unprefixed department Code
                // stored above. Gender is 1 only for the exact value 男, and anything else, blank
                // included, gives 2. Status values up to 3 count as 正常 and higher ones as 离职.
                AddStorageUser(new StorageUserDto
                {
                    UserAccount = user.loginid,
                    UserName = user.lastname,
                    UserCode = user.id,
                    DepartmentCode = user.departmentid,
                    UserTelephone = user.telephone,
                    UserGender = user.sex == "男" ? 1 : 2,
                    UserEmail = user.email,
                    UserMobile = user.mobile,
                    UserThirdPartId = user.id,
                    UserStatus = user.status <= 3 ? UserStatus.正常 : UserStatus.离职
                });
            }
        }
        /// <summary>
        /// 从OA获取用户组数据
        /// </summary>
        /// <returns></returns>
        public async override Task GetUserGroup()
        {

        }
        /// <summary>
        /// 从OA获取用户职位关系数据
        /// </summary>
        /// <returns></returns>
        public async override Task GetUserPosition()
        {


        }
    }



}
