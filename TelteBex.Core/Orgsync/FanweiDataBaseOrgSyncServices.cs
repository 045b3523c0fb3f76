/*
 * Reads an OA system's organization tables straight from its database and passes them to the base
 * class's storage methods as departments, users and user groups. OrgSyncInit must run first,
 * because it builds the SqlSugarClient from the sync settings and keeps it in _db, which every
 * query uses. GetDepartment stores sub-companies before departments, and every stored code gets a
 * com_ or dept_ prefix, so ids from the two tables cannot collide and departments can point at
 * company parents. Every table is read through one helper that pages through the whole result 4000
 * rows at a time. Positions and user-position links are not read here, and each reading method
 * rethrows any failure as a new Exception carrying the original text and the current time.
 */
using Furion.DependencyInjection;
using TelteBex.Api.Orgsync;
using TelteBex.Data;
using TelteBex.Data.Third;
using TelteBex.Data.ThirdEntity;
using TelteBex.Entity;
using TelteBex.Extensions;
using TelteBex.Api;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Core.Orgsync.EcmService;
using Microsoft.Extensions.Caching.Memory;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelteBex.Data.ThirdEntity.FanweiEntity;

namespace TelteBex.Core.Orgsync
{
    /// <summary>
    /// 泛微O直接通过数据库同步组织数据
    /// </summary>
    public class FanweiDataBaseOrgSyncServices : BaseOrgSyncService, IOrgSyncServices, ITransient
    {
        /// <summary>
        /// Assigned only in OrgSyncInit and null until then, so OrgSyncInit has to run before any
        /// of the query methods.
        /// </summary>
        private SqlSugarClient _db;

        public FanweiDataBaseOrgSyncServices(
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
        /// 获取数据
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async override Task OrgSyncInit()
        {
            // MySql is the fallback. The stored ThirdDatabaseType is cast to SqlSugar's DbType,
            // and any value outside the five cases below, MySql itself included, keeps this
            // default.
            DbType dbType = DbType.MySql;
            switch ((DbType)_orgSyncSetting.ThirdDatabaseType)
            {
                case DbType.SqlServer:
                    dbType = DbType.SqlServer;
                    break;
                case DbType.Sqlite:
                    dbType = DbType.Sqlite;
                    break;
                case DbType.Oracle:
                    dbType = DbType.Oracle;
                    break;
                case DbType.PostgreSQL:
                    dbType = DbType.PostgreSQL;
                    break;
                case DbType.Dm:
                    dbType = DbType.Dm;
                    break;
                default:
                    break;
            }

            // ConfigId "fanwei" is the name the paging helper later passes to GetConnection.
            // IsAutoCloseConnection lets SqlSugar open and close the connection around each
            // command.
            var db = new SqlSugarClient(new ConnectionConfig
            {
                ConnectionString = this._orgSyncSetting.ThirdDataBaseConnectStr,
                DbType = dbType,
                ConfigId = "fanwei",
                IsAutoCloseConnection = true,
                AopEvents = new AopEvents
                {
                    OnLogExecuted = (sql, pars) =>
                    {
                        // The log hook returns at once, so executed SQL is not logged anywhere.
                        return;
                    }
                }
            });
            _db = db;
        }


        /// <summary>
        /// 组织部门
        /// </summary>
        /// <returns></returns>
        public override async Task GetDepartment()
        {
            // Sub-companies are stored first, so the com_ parents that top-level departments
            // reference are added before those departments.
            await GetHrmCompanyMent();
            await GetHrmDepartMent();
        }
        /// <summary>
        /// 获取部门
        /// </summary>
        /// <returns></returns>
        private async Task GetHrmDepartMent()
        {
            try
            {
                // The 1=1 condition adds no filter, so the whole table is read.
                var sql = "select * from HrmDepartment where 1=1   ";

                var depts = await SqlQueryThirdOrganizationListPageAsyncs<FanweiDepartMent>(sql);
                foreach (var dept in depts)
                {
                    // Rows whose name is exactly "Default" are not synchronized.
                    if (dept.Name == "Default")
                    {
                        continue;
                    }
                    // A department with no parent department hangs under its sub-company. For
                    // example, ParentDeptId 0 with ParentCompanyId 5 gives ParentId com_5.
                    if (dept.ParentDeptId == null || dept.ParentDeptId == 0)
                    {
                        AddStorageDepartment(new StorageDepartmentDto
                        {
                            Code = $"dept_{dept.Code}",
                            Name = dept.Name,
                            ParentId = $"com_{dept.ParentCompanyId}"
                        });
                        continue;
                    }
                    // Here ParentDeptId is neither null nor 0, so the parent is always another
                    // department. For example, ParentDeptId 12 gives dept_12.
                    AddStorageDepartment(new StorageDepartmentDto
                    {
                        Code = $"dept_{dept.Code}",
                        Name = dept.Name,
                        ParentId = dept.ParentDeptId == 0 ? null : $"dept_{dept.ParentDeptId}"
                    });
                }
            }
            catch (System.Exception ex)
            {
                // Only the original exception's text and the current time go into the new message;
                // the inner exception object is not attached.
                throw new Exception($"泛微数据库组织同步,部门获取出错:{ex}||{DateTime.Now}");
            }
        }
        /// <summary>
        /// 组织分部门
        /// </summary>
        /// <returns></returns>
        private async Task GetHrmCompanyMent()
        {
            try
            {

                // Every sub-company row is read and stored as a department.
                var sql = "select * from HrmSubCompany where 1=1  ";
                var companyMents = await SqlQueryThirdOrganizationListPageAsyncs<FanweiCompanyMent>(sql);


                foreach (var p in companyMents)
                {
                    // Sub-company codes get the com_ prefix, and ParentId 0 marks a root. For
                    // example, Code 3 with ParentId 0 becomes com_3 with no parent, while ParentId
                    // 1 gives parent com_1.
                    AddStorageDepartment(new StorageDepartmentDto
                    {
                        Code = "com_" + p.Code.ToString(),
                        Name = p.Name,
                        ParentId = p.ParentId == 0 ? null : "com_" + p.ParentId.ToString()
                    });
                }

            }
            catch (System.Exception ex)
            {
                throw new Exception($"泛微数据库组织同步,分部门获取出错:{ex}||{DateTime.Now}");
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
        /// 组织用户
        /// </summary>
        /// <returns></returns>
        public async override Task GetUser()
        {
            try
            {
                // Every row of the resource table is read; users are filtered only by the account
                // check below.
                var sql = "select * from HrmResource where 1=1";
                var users = await SqlQueryThirdOrganizationListPageAsyncs<FanweiUser>(sql);
                foreach (var user in users)
                {

                    // Blank mobile and email values are normalized to empty strings before
                    // storing.
                    if (string.IsNullOrWhiteSpace(user.Mobile))
                    {
                        user.Mobile = "";
                    }
                    if (string.IsNullOrWhiteSpace(user.Email))
                    {
                        user.Email = "";
                    }
                    // Only statuses 4 through 7 become 离职; every other value, unknown ones
                    // included, stays 正常.
                    var status = UserStatus.正常;

                    // 0试用,1正式,2临时,3试用延期正式,4解聘,5离职,6退休,7开除
                    if (user.Status == 4 || user.Status == 5 || user.Status == 6 || user.Status == 7)
                    {
                        status = UserStatus.离职;
                    }

                  

                    // 判断登录名是否存在
                    if (string.IsNullOrWhiteSpace(user.Account))
                    {
                        // A user without a login account is skipped, and a SyncMessageInfo naming
                        // the user is queued instead of throwing, so one bad row does not stop the
                        // run.
                        ConcurrentQueueHelper<SyncMessageInfo>.Append(new SyncMessageInfo
                        {
                            SyncName = _orgSyncSetting.ServiceName ?? "",
                            Message = $"泛微数据库组织同步,用户姓名{user.Name},登录账号为空,不进行同步",
                        });
                    }
                    else
                    {
                        // Gender text is parsed as an integer: 0 stays 0 and any other number
                        // becomes 1, so "2" gives 1. Empty or non-numeric text also leaves 0.
                        int gender = 0;

                        if (!string.IsNullOrWhiteSpace(user.Gender) && int.TryParse(user.Gender, out int intGender))
                        {
                            gender = intGender == 0 ? 0 : 1;
                        }
                        // The account is lower-cased. DepartmentCode uses the same dept_ prefix
                        // that GetHrmDepartMent gives department codes, so users are linked to
                        // departments and never to com_ sub-company codes.
                        AddStorageUser(new StorageUserDto
                        {
                            UserAccount = user.Account.ToLower(),
                            UserEmail = user.Email,
                            UserCode = user.Code,
                            DepartmentCode = $"dept_{user.DeptId}",
                            UserFax = "",
                            UserGender = gender,
                            UserName = user.Name,
                            UserThirdPartId = "",
                            UserMobile = user.Mobile,
                            UserRemark = "",
                            UserStatus = status,
                            UserTelephone = user.Telephone
                        });


                        // Group membership is recorded only when IsSyncGroup is true. The group id
                        // comes from the user's row, and the member is identified by user code
                        // rather than by account.
                        if (_orgSyncSetting.IsSyncGroup == true)
                        {
                            //添加用户和岗位关系
                            AddStorageUserGroupMember(new StorageGroupMember
                            {
                                GroupId = user.GroupId,
                                MemberCode = user.Code
                            });
                        }
                    }

                }

            }
            catch (System.Exception ex)
            {
                throw new Exception($"泛微数据库组织同步,岗位获取出错:{ex}||{DateTime.Now}");
            }

        }
        /// <summary>
        /// 组织岗位
        /// </summary>
        /// <returns></returns>
        public async override Task GetUserGroup()
        {
            try
            {
                // Rows of HrmJobCall are stored as user groups, keyed by the string form of their
                // code.
                var sql = "select * from HrmJobCall where 1=1";
                var userGroup = await SqlQueryThirdOrganizationListPageAsyncs<FanweiUserGroup>(sql);
                foreach (var group in userGroup)
                {


                    AddStorageUserGroup(new StorageGroup
                    {
                        Code = group.Code.ToString() ?? "",
                        Name = group.Name,
                        Remark = group.Remark
                    });
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception($"泛微数据库组织同步,岗位获取出错:{ex}||{DateTime.Now}");
            }
        }
        /// <summary>
        /// 获取用戶和岗位关系
        /// </summary>
        /// <returns></returns>
        public async override Task GetUserPosition()
        {
        }


        /// <summary>
        /// 泛微OA根据SQL语句查询列表数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sql"></param>
        /// <returns></returns>
        private async Task<List<T>> SqlQueryThirdOrganizationListPageAsyncs<T>(string sql) where T : class, new()
        {

            // Rows from every page are gathered here and returned only after the last page has
            // been read.
            var thirdDeparts = new List<T>();
            // SqlSugar page indexes start at 1.
            var index = 1;
            // Despite its name, total is the page size rather than a row count: each request asks
            // for 4000 rows.
            int total = 4000;

            // Pages are requested until one comes back empty. A 9000-row table therefore takes
            // four queries returning 4000, 4000, 1000 and 0 rows.
            while (true)

            {
                // GetConnection picks the connection registered under ConfigId "fanwei" in
                // OrgSyncInit, and the raw SQL is wrapped so that SqlSugar can page it.
                var thirdDepartsPage = await _db.GetConnection("fanwei").SqlQueryable<T>(sql).ToPageListAsync(index, total);
                if (thirdDepartsPage.Count <= 0)
                {
                    break;
                }

                thirdDeparts.AddRange(thirdDepartsPage);
                index++;
            }
            return thirdDeparts;
        }
    }
}
