/*
 * Reads the organization from a third-party database through SQL queries and turns the rows into
 * storage records through the base class's AddStorage methods. GetDepartment, GetPosition and
 * GetUserGroup each query one table, store the records and keep the raw rows in instance lists.
 * GetUser then looks up each user's department, position and groups in those lists. GetUser can
 * only link departments, positions and groups when the other three have already run on the same
 * instance. A user whose department is not in the list is reported and skipped.
 */
using Furion.DependencyInjection;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Api.Orgsync;
using TelteBex.Core.Orgsync.EcmService;
using TelteBex.Data;
using TelteBex.Data.Third;
using TelteBex.Data.ThirdEntity;
using TelteBex.Entity;
using TelteBex.Extensions;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelteBex.Core.Orgsync
{
    /// <summary>
    /// 数据库同步服务
    /// </summary>
    public class DataBaseOrgSyncServices : BaseOrgSyncService, IOrgSyncServices, ITransient, IPrivateDependency
    {
        /// <summary>
        /// Raw rows kept from GetUserGroup, GetDepartment and GetPosition. They live only as long
        /// as this transient instance, and each call appends to them without clearing.
        /// </summary>
        private List<ThirdUserGroup> thirdUserGroups = new List<ThirdUserGroup>();
        private List<ThirdDepartment> thirdUserDept = new List<ThirdDepartment>();
        private List<ThirdPosition> thirdUserPosts = new List<ThirdPosition>();
        public DataBaseOrgSyncServices(ThirdDatabaseProvider thirdDatabaseProvider, DepartmentService departmentService, PositionService positionService,
            AppIntegrationDataProvider appIntegrationDataProvider, UserService userService, IDockingHttpClient dockingHttpClient, AuthenticationService authenticationService,
            UserPositionDataProvirder userPositionDataProvirder, UserGroupDataProvider userGroupDataProvider, SyncOrganizationProvider syncOrganizationProvider, AppSettinsService appSettinsService, ExecuteOrgSyncService executeOrgSyncService) : base(thirdDatabaseProvider, departmentService, positionService, appIntegrationDataProvider, userService, dockingHttpClient,
                authenticationService, userPositionDataProvirder, userGroupDataProvider, syncOrganizationProvider, appSettinsService, executeOrgSyncService)
        {
        }

        public override async Task OrgSyncInit()
        {

        }

        public override async Task GetDepartment()
        {
            string sql1 = "select * from t_km_organ_info ";
            List<ThirdDepartment> departments = await _thirdDatabaseProvider.SqlQueryListAsync<ThirdDepartment>(sql1);
            foreach (var item in departments)
            {
                // The department code doubles as the third-party id, and ParentId is passed
                // through unchanged from the row.
                AddStorageDepartment(new StorageDepartmentDto()
                {
                    Code = item.Code,
                    Name = item.Name,
                    ParentId = item.ParentId,
                    ThirdPartId = item.Code
                });
            }
            // Kept so GetUser can confirm that each user's DeptId exists.
            thirdUserDept.AddRange(departments);
        }

        public override async Task GetPosition()
        {
            // Only enabled posts are read, so users in a department whose posts are all disabled
            // get no position.
            string sql1 = "select * from t_km_post_info where post_isEnable =1";
            List<ThirdPosition> post = await _thirdDatabaseProvider.SqlQueryListAsync<ThirdPosition>(sql1);
            foreach (var item in post)
            {
                AddStoragePosition(new StoragePositionDto()
                {
                    Name = item.Name,
                    Code = item.Code,
                    ParentId = item.ParentId,
                });
            }
            // GetUser matches a post to a user through the post's ParentId, which holds the code
            // of the department it belongs to.
            thirdUserPosts.AddRange(post);
        }

        public override async Task GetUser()
        {
            string sql1 = "select * from t_km_user_info ";
            var userList = await _thirdDatabaseProvider.SqlQueryUserListPageAsync(sql1);
            foreach (var item in userList)
            {
                string posCode = "";
                // LastOrDefault means that if several rows share a code, the last one loaded wins.
                ThirdDepartment departmentInfo = thirdUserDept.Where(x => x.Code == item.DeptId).LastOrDefault();
                if (departmentInfo == null)
                {
                    $"用户{item.Account}所在的部门{item.DeptId}不存在！".SyncMessageAppend(_orgSyncSetting.ServiceName, false);
                    continue;
                }
                // The user's position is the last enabled post whose ParentId equals the user's
                // department code; a department with posts P1 and P2 gives P2.
                var position = thirdUserPosts.Where(x => x.ParentId == item.DeptId).LastOrDefault();
                if (position != null)
                {
                    // With a position, the department link is stored as secondary and the post as
                    // main, and posCode carries the post code into the user record.
                    AddStorageUserPosition(new StorageUserPositionDto()
                    {
                        OrgCode = departmentInfo.Code,
                        IsMain = false,
                        UserCode = item.Code
                    });
                    AddStorageUserPosition(new StorageUserPositionDto()
                    {
                        OrgCode = position.Code,
                        IsMain = true,
                        UserCode = item.Code
                    });
                    posCode = position.Code;
                }
                else
                {
                    // Without a position, the department itself becomes the main link and
                    // PositionCode stays empty.
                    AddStorageUserPosition(new StorageUserPositionDto()
                    {
                        OrgCode = departmentInfo.Code,
                        IsMain = true,
                        UserCode = item.Code
                    });
                }
                if (_orgSyncSetting.IsSyncGroup == true && !string.IsNullOrWhiteSpace(item.Group))
                {
                    // Group holds group names separated by '|'; "A||B" yields A and B, and names
                    // with no matching group are skipped without a message.
                    var roles = item.Group.Split('|', StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < roles.Length; i++)
                    {
                        string groups = roles[i];
                        ThirdUserGroup userGroup = thirdUserGroups.Where(x => x.Name == groups).LastOrDefault();
                        if (userGroup != null)
                        {
                            AddStorageUserGroupMember(new StorageGroupMember()
                            {
                                GroupId = userGroup.Code,
                                MemberCode = item.Code,
                            });
                        }
                    }
                }
                // The account is lowercased. Gender is 1 only for the literal "男" and 2 for
                // anything else, null included. Status "0" means normal and any other value means
                // resigned. IsPartjob is stored in the fax field.
                AddStorageUser(new StorageUserDto()
                {
                    UserAccount = item.Account.ToLower(), //用户账号
                    UserName = item.Name,
                    UserCode = item.Code,
                    UserThirdPartId = item.ThirdId,
                    UserEmail = item.Email,
                    UserMobile = item.Mobile,
                    UserGender = item.Gender == "男" ? 1 : 2,
                    UserFax = item.IsPartjob,
                    UserStatus = item.Status == "0" ? UserStatus.Normal : UserStatus.Resign,
                    DepartmentCode = item.DeptId,
                    PositionCode = posCode
                });
            }
        }

        public override async Task GetUserGroup()
        {
            string sql1 = "select * from t_km_user_role";
            // Kept so GetUser can resolve group names to group codes.
            List<ThirdUserGroup> roles = await _thirdDatabaseProvider.SqlQueryListAsync<ThirdUserGroup>(sql1);
            foreach (var item in roles)
            {
                item.Code = item.Code;
                AddStorageUserGroup(new StorageGroup()
                {
                    Code = item.Code,
                    Name = item.Name,
                });
            }
            thirdUserGroups.AddRange(roles);
        }

        public override async Task GetUserPosition()
        {

        }

    }
}
