/*
 * Synchronizes organization data from a SOAP web service whose reply carries a JSON list of org
 * elements typed dept, post or person. OrgSyncInit resolves the logger, builds the service URL
 * from the sync settings and loads every element once into zbOrgResults. GetDepartment and GetUser
 * then only filter that cached list, so OrgSyncInit must run before them, or the logger is still
 * null. Departments are written roots first, then children. Positions and user-position links are
 * derived while walking each person's posts. GetPosition, GetUserGroup and GetUserPosition do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Furion;
using Furion.DependencyInjection;
using TelteBex.Api;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Core.Orgsync.EcmService;
using TelteBex.Core.ThirdDto;
using TelteBex.Data;
using TelteBex.Entity;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Quartz.Util;
using System.Net.Http;
using System.Xml.Linq;
using PelteTix.OrgSync.Services.Dto;
using System.Threading;
using TelteBex.Data.Third;

namespace TelteBex.Core.Orgsync
{
    /// <summary>
    /// 蓝凌 组织架构同步接口
    /// </summary>
    public class LanDrayOrgSyncServices : BaseOrgSyncService, Api.Orgsync.IOrgSyncServices, ITransient, IPrivateDependency
    {
        /// <summary>
        /// Null until OrgSyncInit resolves it from the service container; every other method logs
        /// through it.
        /// </summary>
        private ILogger<LanDrayOrgSyncServices> _logger;
        

        /// <summary>
        /// Cache of all elements from the last OrgSyncInit; it starts empty, and GetDepartment and
        /// GetUser read only from it.
        /// </summary>
        List<ZbOrgResult> zbOrgResults = new List<ZbOrgResult>();
        /// <summary>
        /// The full endpoint, built by OrgSyncInit from the configured base address.
        /// </summary>
        string BaseUrl = "";
        public LanDrayOrgSyncServices(
            ThirdDatabaseProvider thirdDatabaseProvider
            , DepartmentService departmentService
            , PositionService positionService
            , AppIntegrationDataProvider appIntegrationDataProvider
            , UserService userService
            , IDockingHttpClient dockingHttpClient
            , AuthenticationService authenticationService
            , UserPositionDataProvirder userPositionDataProvirder
            , UserGroupDataProvider userGroupDataProvider
            , SyncOrganizationProvider syncOrganizationProvider
            , AppSettinsService appSettinsService
            , ExecuteOrgSyncService executeOrgSyncService)
            : base(thirdDatabaseProvider, departmentService, positionService, appIntegrationDataProvider, userService, dockingHttpClient, authenticationService, userPositionDataProvirder, userGroupDataProvider, syncOrganizationProvider, appSettinsService, executeOrgSyncService)
        {


        }
        /// <summary>
        /// Logs the exception and returns an empty list, instead of throwing, when the request, XML
        /// parsing or JSON parsing fails. The local list shadows the field; the caller assigns the
        /// result to the field.
        /// </summary>
        private async Task<List<ZbOrgResult>> GetOrgListData()
        {
            var zbOrgResults = new List<ZbOrgResult>();

            try
            {
                _logger.LogInformation($@"蓝凌oa  GetOrgListData.........");

                // The argument is the previous day at midnight in local time, so every run sends
                // the start of yesterday as the service's only parameter.
                var timestamp = DateTime.Now;
                timestamp = timestamp.AddDays(-1);
                var tt = timestamp.ToString("yyyy-MM-dd 00:00:00.000");

               
             
                // The envelope is built by interpolation; the date string needs no XML escaping
                // because its format yields only digits, dashes, spaces, colons and a dot.
                var soapRequestCont = $@"<Envelope xmlns=""http://schemas.xmlsoap.org/soap/envelope/"">
                                <Body>
                                    <getOrgElements xmlns=""http://out.oms.myproject.kmss.landray.com/"">
                                        <arg0 xmlns="""">{tt}</arg0>
                                    </getOrgElements>
                                </Body>
                              </Envelope>";
                object response = "";

                HttpContent requestContent = new StringContent(soapRequestCont, Encoding.UTF8,"text/xml");
                response = await _dockingHttpClient.PostAsync(BaseUrl, requestContent,null);

                _logger.LogDebug(response?.ToString() ?? "");
                // A null response becomes an empty string, which XDocument.Parse rejects, so
                // control goes to the catch block and the empty list is returned.
                XDocument xDoc=XDocument.Parse(response?.ToString() ?? "");
                // Root.Value concatenates the text of all descendant nodes, which is then parsed
                // as the JSON element list.
                string content = xDoc.Root.Value;
                zbOrgResults  = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ZbOrgResult>>(content);
            }
            catch (Exception ex)
            {
                _logger.LogError($@"{ex.ToString()}");
            }

            return zbOrgResults;
        }

        public override async Task OrgSyncInit()
        {
             _logger = App.GetService<ILogger<LanDrayOrgSyncServices>>();

            // A missing base address stops the sync with an exception before any request is made.
            if (string.IsNullOrEmpty(_orgSyncSetting.BaseUrl))
                throw new Exception("蓝凌oa 同步参数没有配 DingTeamUrl");
            // TrimEnd removes every trailing slash, so the base and the service path are joined by
            // exactly one slash.
            BaseUrl = _orgSyncSetting.BaseUrl.TrimEnd('/') + "/sys/webservice/myProjectOmsOutService?wsdl";

            _logger.LogInformation($@"DingTeamHttpOrgSyncServices-蓝凌oa -初始化 start。。。。 {BaseUrl} ,ManagedThreadId:{Thread.CurrentThread.ManagedThreadId}");

            zbOrgResults = await GetOrgListData();
        }



        public override async Task GetDepartment()
        {
            // Only available departments are used, ordered by their no field. These queries are
            // deferred, so each Count and foreach re-evaluates them against the cache.
            var maxdept = zbOrgResults.Where(a => a.type == "dept" && a.isAvailable == true).OrderBy(x => x.no);
            var deptList = maxdept.Where(a => string.IsNullOrEmpty(a.parent));

            // Departments with no parent are stored first, as roots with an empty ParentId.
            foreach (var dept in deptList)
            {
                AddStorageDepartment(new StorageDepartmentDto
                {
                    Code = dept.id,
                    Name = dept.name,
                    ParentId = "",
                });
            }//foreach


            List<string> dlist = new List<string>();
            // Except removes the roots and also yields each remaining element only once.
            var childrendeptList = maxdept.Except(deptList);
            _logger.LogInformation($@"蓝凌 GetDepartment deptList:{maxdept.Count()},firstlist:{deptList.Count()},childrendeptList:{childrendeptList.Count()}");
            foreach (var dept in childrendeptList)
            {
                if (string.IsNullOrEmpty(dept.parent))
                    _logger.LogError($@"蓝凌 GetDepartment parent is null " + JsonConvert.SerializeObject(dept));
                else
                {
                    // A child is skipped when a department with the same parent and name was
                    // already stored. Because of the ordering, the one with the lowest no wins,
                    // even when the ids differ.
                    if (dlist.Contains(dept.parent + dept.name))
                    { }
                    else
                    {
                        dlist.Add(dept.parent + dept.name);
                        AddStorageDepartment(new StorageDepartmentDto
                        {
                            Code = dept.id,
                            Name = dept.name,
                            ParentId = dept.parent,
                        });
                    }

                }

            }//foreach
        }

        /// <summary>
        /// Positions are written by GetUser instead, which derives them from each person's posts.
        /// </summary>
        public override async Task GetPosition()
        {
        }

        public override  async Task GetUser()
        {
            // People are not filtered by availability: an available person is stored as Enable and
            // an unavailable one as Resign.
            var users = zbOrgResults.Where(a => a.type == "person");
            var userEmptyParent = users.Where(a => string.IsNullOrEmpty(a.parent));

            // People without a parent are counted in the log but never stored.
            var user_list = users.Except(userEmptyParent);
            _logger.LogInformation($@"蓝凌 GetUser postList:{users.Count()},有效：{user_list.Count()}，空 parent=null有:{userEmptyParent.ToList().Count}");
            // Holds the parent-plus-name keys of positions already stored; it is shared across all
            // users, so each position is written once per run.
            List<string> plist = new List<string>();

            foreach (var user_data in user_list.ToList())
            {
                AddStorageUser(new StorageUserDto
                {
                    UserAccount = user_data.loginName,
                    UserEmail = user_data.email,
                    UserCode = user_data.loginName,
                    DepartmentCode = user_data.parent, 
                    UserFax = "",
                    UserGender = 0,
                    UserName = user_data.name,
                    UserThirdPartId = user_data.loginName,
                    UserMobile = user_data.mobileNo,
                    UserRemark = "",
                    UserStatus = user_data.isAvailable ? UserStatus.Enable : UserStatus.Resign,
                    UserTelephone = user_data.workPhone,
                });

                // Each post id is found by a linear scan of the cache, and only available posts
                // that have a parent produce records.
                if (user_data.posts.Count() > 0)
                    foreach (var post_item in user_data.posts)
                    {
                        if (post_item != user_data.id)//如果等于用户ID，说明这人只在路径中有关系。例如 中国->华东，他是华东的用户，也是中国的用户，在中国架构下，用户岗位是他自己。
                        {
                            var post = zbOrgResults.Where(a => a.type == "post" && a.isAvailable == true && !string.IsNullOrEmpty(a.parent)&& a.id == post_item).FirstOrDefault();
                            if (post != null)
                            {
                                // Only the first post seen with a given parent and name is stored
                                // as a position.
                                if (plist.Contains(post.parent + post.name))
                                {
                                }
                                else
                                {
                                    plist.Add(post.parent + post.name);
                                    AddStoragePosition(new StoragePositionDto
                                    {
                                        Code = post.id,
                                        ParentId = post.parent,
                                        Name = post.name
                                    });
                                }

                                // The link is added for every matched post, even when its position
                                // was skipped as a duplicate. It always uses the person's own post
                                // id, with IsMain false.
                                AddStorageUserPosition(new StorageUserPositionDto()
                                {
                                    IsMain = false,
                                    OrgCode = post_item,
                                    UserCode = user_data.loginName,
                                });
                            }
                        }
                    }



            }//foreach

        }

        public override  async Task GetUserGroup()
        {
        }

        /// <summary>
        /// User-position links are written by GetUser as it walks each person's posts.
        /// </summary>
        public override  async Task GetUserPosition()
        {
            
        }

       
    }
}
