/*
 * Pulls departments, positions, users and user-position links from an external organization
 * service through a UumsOrgClient and feeds them into the storage methods inherited from
 * BaseOrgSyncService. The constructor reads the system settings to configure both the client and
 * the token request. OrgSyncInit then fetches a token into the static clientToken. GetDepartment,
 * GetPosition and GetUser pass that token to the client, so OrgSyncInit has to run before them.
 * Each Get method maps third-party DTO fields to storage DTOs one record at a time. GetUserGroup
 * does nothing, and GetUserPosition calls the client without the token.
 */
using Furion.DependencyInjection;
using TelteBex.Api;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Core.CustomThird;
using TelteBex.Core.CustomThird.Models;
using TelteBex.Core.Orgsync.EcmService;
using TelteBex.Core.ThirdDto;
using TelteBex.Data;
using TelteBex.Data.Third;
using TelteBex.Entity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelteBex.Core.Orgsync
{
    /// <summary>
    /// http同步中台
    /// </summary>
    public class HttpOrgSyncServices : BaseOrgSyncService, Api.Orgsync.IOrgSyncServices, ITransient, IPrivateDependency
    {
        readonly string BaseUrl = "https://gateway-out.uat.example";
        readonly string DeptUrl = "/apis/idmmgt/hrOrgUnit/findOrgListByDate";
        readonly string PosiUrl = "/api/getposition";
        readonly string UserUrl = "/apis/idmmgt/employee/findEmployeeListByDateDms";
        readonly string GroupUrl = "/api/getgroup";
        readonly string UserPosiUrl = "/apis/idmmgt/orgAssign/findOrgAssignListByDate";

        /// <summary>
        /// Token request credentials, filled from the settings in the constructor and sent by
        /// OrgSyncInit; any field with no matching setting keeps its default.
        /// </summary>
        RequestTokenDto request = new RequestTokenDto();
        private SecuritylevelService _securitylevelService;
        private UumsOrgClient uumsOrgClient;
        public HttpOrgSyncServices(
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
            ExecuteOrgSyncService executeOrgSyncService
            ,
            SecuritylevelService securitylevelService)
            :base(thirdDatabaseProvider,
                departmentService,
                positionService,
                appIntegrationDataProvider,
                userService,
                dockingHttpClient,
                authenticationService,
                userPositionDataProvirder,
                userGroupDataProvider,
                syncOrganizationProvider,
                appSettinsService,
                executeOrgSyncService)
        {
            
            // Blocks on the async settings lookup because a constructor cannot await; when no
            // settings record exists, the request stays empty and the parameterless client is
            // used.
            var appsettings = appSettinsService.GetAppStingsByKeyAsync(OptionType.SYSTEMSETTINGKEY).Result;
            if (appsettings != null)
            {
                List<SystemSetting> settings = JsonConvert.DeserializeObject<List<SystemSetting>>(appsettings.ConfigJson);
                var interfacedomain = string.Empty;
                var clientid = string.Empty;
                
                // Keys are compared in lower case, so "ClientId" and "clientid" both match; when a
                // key appears more than once, the later entry overwrites the earlier one.
                foreach (var item in settings)
                {
                    if (item.Key.ToLower() == "interfacedomain")
                    {
                        interfacedomain = item.Value;
                    }
                    if (item.Key.ToLower() == "clientid")
                    {
                        clientid = item.Value;
                        request.ClientId = item.Value;
                    }
                    if (item.Key.ToLower() == "clientsecret")
                    {
                        request.ClientSecret = item.Value;
                    }
                    if (item.Key.ToLower() == "granttype")
                    {
                        request.GrantType = item.Value;
                    }
                }
                // The client gets the configured domain and client id only when a domain was
                // found; otherwise the parameterless constructor is used, the same as when no
                // settings record exists.
                if (!string.IsNullOrEmpty(interfacedomain))
                {
                     uumsOrgClient = new UumsOrgClient(interfacedomain, clientid);
                }
                else
                {
                    uumsOrgClient = new UumsOrgClient();
                }
            }
            else
            {
                uumsOrgClient = new UumsOrgClient();
            }
            _securitylevelService = securitylevelService;

        }

        public override async Task OrgSyncInit()
        {
            // The token goes into a static field, so every instance of this class sees it, and a
            // later init by any instance replaces it.
            clientToken = (string)await uumsOrgClient.OrgSyncInit(_dockingHttpClient, request);

        }



        public override async Task GetDepartment()
        {
            List<ThirdDepartmentDto> thirdDepartmentDtos = await uumsOrgClient.GetDepartment(_dockingHttpClient, clientToken);
            foreach (var dept in thirdDepartmentDtos)
            {
                // Each department keeps the third party's parent code as ParentId, so the stored
                // hierarchy is exactly what the source reports.
                AddStorageDepartment(new StorageDepartmentDto
                {
                    Code = dept.DeptCode,
                    Name = dept.DeptName,
                    ParentId = dept.DeptParentCode,
                    Sort = dept.Sort
                });
            }//foreach

        }

        public override async Task GetPosition()
        {
            List<ThirdPositionDetailDto> thirdPositionDetailDtos = await uumsOrgClient.GetPosition(_dockingHttpClient, clientToken);
            foreach (var posi in thirdPositionDetailDtos)
            {
                // Positions are stored flat, each with an empty parent.
                AddStoragePosition(new StoragePositionDto
                {
                    Name = posi.positionName,
                    Code = posi.positionCode,
                    ParentId = "",
                });

            }//foreach
        }
        /// <summary>
        /// Stays empty until OrgSyncInit succeeds; the Get methods send whatever value it holds
        /// when they are called.
        /// </summary>
        private static string clientToken = string.Empty;

        public override async Task GetUser()
        {
            List<ThirdUserRecordDto> thirdUserRecordDtos=await uumsOrgClient.GetUser(_dockingHttpClient, clientToken);
            foreach (var user in thirdUserRecordDtos.ToList())
            {
                // The user code serves as the account, the code and the third-party id. A status
                // of 1 maps to Normal, and any other value, 0 included, maps to Resign.
                AddStorageUser(new StorageUserDto
                {
                    UserAccount = user.user_code,
                    UserEmail = user.email,
                    UserCode = user.user_code,
                    PositionCode = user.position_code,
                    DepartmentCode = user.dept_code,
                    UserFax = "",
                    UserGender = user.sex,
                    UserName = user.user_name,
                    UserThirdPartId = user.user_code,
                    UserRemark = "",
                    UserSort = user.order_num,
                    UserStatus = user.status==1?UserStatus.Normal:UserStatus.Resign,
                    UserSecLevel = user.secretLevel
                });

                // Each user also gets a main assignment to their department code, so this method
                // writes at least one user-position record for every fetched user.
                AddStorageUserPosition(new StorageUserPositionDto()
                {
                    IsMain = true,
                    OrgCode = user.dept_code,
                    UserCode = user.user_code,
                });

            }//foreach
        }

        public override async Task GetUserGroup()
        {

        }

        public override async Task GetUserPosition()
        {
            // Unlike the other fetches, this call takes neither the HTTP client nor the token.
            // Each record links the upper user to the upper position as a main assignment; the
            // user id is lowercased, and a null id stays null.
            List<ThirdUserPosition> thirdUserPositions=await uumsOrgClient.GetUserPosition();
            foreach (var item in thirdUserPositions)
            {
                AddStorageUserPosition(new StorageUserPositionDto()
                {
                    IsMain = true,//上级领导的是否主岗
                    OrgCode = item.UpPositionid,
                    UserCode = item.UpUserid?.ToLower(),
                });
            }
        }
    }
}
