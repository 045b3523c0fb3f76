/*
 * Gathers third-party organization data (departments, positions, users, user groups and their
 * links) into in-memory lists and code-keyed dictionaries, then pushes it to the ECM side.
 * Concrete subclasses implement the abstract load steps and feed records in through the public
 * Add* methods, which log each record and reject duplicate codes. OrgSyncStart must run first,
 * because every Add* method and ActionSyncAsync read _orgSyncSetting. ActionSyncAsync resolves the
 * root ECM department and then either writes batched rows to intermediate tables or, in SDK mode,
 * caches ECM data, queues deletions and hands everything to ExecuteOrgSyncService. All of this is
 * instance state shared between calls, and the class is marked ITransient for Furion's dependency
 * injection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Furion.DependencyInjection;
using TelteBex.Api;
using TelteBex.Api.DockingHttpClient;
using TelteBex.Api.Orgsync;
using TelteBex.Data;
using TelteBex.Data.Third;
using TelteBex.Entity;
using TelteBex.Extensions;
using TelteBex.Core.Orgsync.EcmService;

namespace TelteBex.Core.Orgsync
{
    /// <summary>
    /// Abstract base for one organization source; the six abstract tasks are the hooks a subclass
    /// fills in to load its data through the Add* methods.
    /// </summary>
    public abstract class BaseOrgSyncService : IOrgSyncServices, ITransient
    {
        #region 公共业务
        public readonly DepartmentService _departmentService;
        public readonly PositionService _positionService;
        public readonly UserService _userService;
        public readonly ThirdDatabaseProvider _thirdDatabaseProvider;
        public readonly AppIntegrationDataProvider _appIntegrationDataProvider;
        public readonly AuthenticationService _authenticationService;
        public readonly UserPositionDataProvirder _userPositionDataProvirder;
        public readonly IDockingHttpClient _dockingHttpClient;
        public readonly UserGroupDataProvider _userGroupDataProvider;
        public readonly SyncOrganizationProvider _syncOrganizationProvider;
        private readonly AppSettinsService _appSettinsService;
        private readonly ExecuteOrgSyncService _executeOrgSyncService;

        /// <summary>
        /// Created only inside ActionOrgSyncSdk, so DelDepartmentAsync and DelPositionAsync depend
        /// on that method having run on this instance.
        /// </summary>
        private OrganizationSdkService organizationSdkService;
        /// <summary>
        /// Set by OrgSyncStart; supplies ConfigId, ConfigType, Versions and ConfigTitle to the
        /// intermediate-table rows.
        /// </summary>
        public SyncConfigDto _syncConfig;
        /// <summary>
        /// Set by OrgSyncStart and read almost everywhere for the service name in log messages and
        /// for the sync switches; while it is null, the Add* methods catch the resulting exception
        /// and return false.
        /// </summary>
        public OrgSyncSetting _orgSyncSetting;

        /// <summary>
        /// Implementations can fill the storage through the public Add* methods below.
        /// </summary>
        public abstract Task OrgSyncInit();
        public abstract Task GetDepartment();
        public abstract Task GetPosition();
        public abstract Task GetUser();
        public abstract Task GetUserGroup();
        public abstract Task GetUserPosition();

        /// <summary>
        /// 存储部门
        /// </summary>
        private List<StorageDepartmentDto> ThirdStorageDepartmentDtos = new List<StorageDepartmentDto>();
        /// <summary>
        /// Keyed by department code and kept in step with the list by AddStorageDepartment; a code
        /// can appear only once, and the first registration wins.
        /// </summary>
        private Dictionary<string, StorageDepartmentDto> ThirdStorageDepartmentCodeDic = new Dictionary<string, StorageDepartmentDto>();
        /// <summary>
        /// 存储职位
        /// </summary>
        private List<StoragePositionDto> ThirdStoragePositionDtos = new List<StoragePositionDto>();
        /// <summary>
        /// Position counterpart of the department dictionary, keyed by position code with the first
        /// registration winning.
        /// </summary>
        private Dictionary<string, StoragePositionDto> ThirdStoragePositionCodeDic = new Dictionary<string, StoragePositionDto>();
        /// <summary>
        /// 存储用户
        /// </summary>
        private List<StorageUserDto> ThirdStorageUserDtos = new List<StorageUserDto>();
        /// <summary>
        /// Keyed by UserCode when filled through AddStorageUser, even though the lookup method
        /// below is named for accounts.
        /// </summary>
        private Dictionary<string, StorageUserDto> ThirdStorageUserCodeDic = new Dictionary<string, StorageUserDto>();
        /// <summary>
        /// 存储职位用户关系数据
        /// </summary>
        private List<StorageUserPositionDto> ThirdStorageUserPositionDtos = new List<StorageUserPositionDto>();
        /// <summary>
        /// 存储用户和用户组关系数据
        /// </summary>
        private List<StorageGroupMember> ThirdStorageUserGroupMemberDtos = new List<StorageGroupMember>();
        /// <summary>
        /// 存储用户组数据
        /// </summary>
        private List<StorageGroup> ThirdStorageUserGroupDtos = new List<StorageGroup>();
        /// <summary>
        /// Group counterpart of the code dictionaries; unlike the other three, ActionSyncAsync does
        /// not rebuild it from its list.
        /// </summary>
        private Dictionary<string, StorageGroup> ThirdStorageUserGroupCodeDic { get; set; } = new Dictionary<string, StorageGroup>();

        public BaseOrgSyncService(ThirdDatabaseProvider thirdDatabaseProvider,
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
            ExecuteOrgSyncService executeOrgSyncService)
        {
            _thirdDatabaseProvider = thirdDatabaseProvider;
            _departmentService = departmentService;
            _positionService = positionService;
            _appIntegrationDataProvider = appIntegrationDataProvider;
            _userService = userService;
            _authenticationService = authenticationService;
            _userPositionDataProvirder = userPositionDataProvirder;
            _dockingHttpClient = dockingHttpClient;
            _userGroupDataProvider = userGroupDataProvider;
            _syncOrganizationProvider = syncOrganizationProvider;
            _appSettinsService = appSettinsService;
            _executeOrgSyncService = executeOrgSyncService;
        }

        #endregion

        #region 公共方法
        /// <summary>
        /// Logs the record, registers its Code in the dictionary, and appends it to the list only
        /// when that registration succeeds. For example, two departments with code "D1" give true,
        /// then a logged warning and false, leaving one entry. Any exception, such as a null DTO,
        /// also yields false.
        /// </summary>
        public bool AddStorageDepartment(StorageDepartmentDto StorageDepartmentDto)
        {
            try
            {
                $"获取部门：{StorageDepartmentDto.Name}|code:{StorageDepartmentDto.Code}|parentID:{StorageDepartmentDto.ParentId}".SyncMessageAppend(_orgSyncSetting.ServiceName);
                // Checking the dictionary first keeps a second record with an already-used code
                // out of the list.
                var addStorageDepartment = AddStorageDepartmentByCode(StorageDepartmentDto.Code, StorageDepartmentDto);
                if (addStorageDepartment)
                {
                    ThirdStorageDepartmentDtos.Add(StorageDepartmentDto);
                }
                return addStorageDepartment;
            }
            catch (Exception)
            {

                return false;
            }
        }

        /// <summary>
        /// 根据code获取存储的部门
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public StorageDepartmentDto GetStorageDepartmentByCode(string code)
        {
            // Returns null when the code is unknown; a null code makes Dictionary throw, and
            // nothing here catches it.
            ThirdStorageDepartmentCodeDic.TryGetValue(code, out StorageDepartmentDto storageDepartmentDto);
            return storageDepartmentDto;
        }
        /// <summary>
        /// Touches only the dictionary, so a caller can register a DTO under any code without
        /// adding it to the list that the sync steps iterate.
        /// </summary>
        public bool AddStorageDepartmentByCode(string code, StorageDepartmentDto departmentDto)
        {
            try
            {
                // The explicit ContainsKey check exists so a duplicate is logged with the error
                // flag; TryAdd alone would skip it silently.
                if (ThirdStorageDepartmentCodeDic.ContainsKey(code))
                {
                    $"存储器第三方部门code：{code} ,已经存在一份了，请检查数据".SyncMessageAppend(_orgSyncSetting.ServiceName, true);
                    return false;
                }
                // A null code throws here and the catch turns it into false.
                ThirdStorageDepartmentCodeDic.TryAdd(code, departmentDto);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        public bool StorageDepartmentContainsKeyCode(string code)
        {
            return ThirdStorageDepartmentCodeDic.ContainsKey(code);
        }


        /// <summary>
        /// Same flow as AddStorageDepartment: log, register by Code, and append to the list only on
        /// success.
        /// </summary>
        public bool AddStoragePosition(StoragePositionDto StoragePositionDto)
        {
            try
            {
                $"获取职位：{StoragePositionDto.Name}|code:{StoragePositionDto.Code}|parentID:{StoragePositionDto.ParentId}".SyncMessageAppend(_orgSyncSetting.ServiceName);
                var addStoragePosition = AddStoragePositionCode(StoragePositionDto.Code, StoragePositionDto);
                if (addStoragePosition)
                {
                    ThirdStoragePositionDtos.Add(StoragePositionDto);
                }
                return addStoragePosition;
            }
            catch (Exception)
            {

                return false;
            }
        }
        /// <summary>
        /// Null when the code was never registered.
        /// </summary>
        public StoragePositionDto GetStoragePositionByCode(string code)
        {
            ThirdStoragePositionCodeDic.TryGetValue(code, out StoragePositionDto storagePositionDto);
            return storagePositionDto;
        }
        /// <summary>
        /// Dictionary-only registration; on a duplicate it logs and returns false, leaving the
        /// existing entry untouched.
        /// </summary>
        public bool AddStoragePositionCode(string code, StoragePositionDto positionDto)
        {
            try
            {
                if (ThirdStoragePositionCodeDic.ContainsKey(code))
                {
                    $"存储器第三方职位code：{code}，已经存在一份了，请检查数据".SyncMessageAppend(_orgSyncSetting.ServiceName, true);
                    return false;
                }
                ThirdStoragePositionCodeDic.TryAdd(code, positionDto);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        public bool StoragePositionContainsKeyCode(string code)
        {
            return ThirdStoragePositionCodeDic.ContainsKey(code);
        }

        /// <summary>
        /// Registers users under UserCode, while the log line shows the account, department code
        /// and position code.
        /// </summary>
        public bool AddStorageUser(StorageUserDto StorageUser)
        {
            try
            {
                $"获取用户：{StorageUser.UserName}|account:{StorageUser.UserAccount}|deptCode:{StorageUser.DepartmentCode}|pid:{StorageUser.PositionCode}".SyncMessageAppend(_orgSyncSetting.ServiceName);

                var addStorageUser = AddStorageUserByCode(StorageUser.UserCode, StorageUser);

                if (addStorageUser)
                {
                    ThirdStorageUserDtos.Add(StorageUser);
                }
                return addStorageUser;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Duplicate codes are logged with the error flag and rejected, so the first user with a
        /// given code is the one kept.
        /// </summary>
        public bool AddStorageUserByCode(string code, StorageUserDto StorageUserDto)
        {
            try
            {
                if (ThirdStorageUserCodeDic.ContainsKey(code))
                {
                    $"存储器第三方用户数据编号：{code}，已经存在，请检查数据".SyncMessageAppend(_orgSyncSetting.ServiceName, true);
                    return false;
                }

                ThirdStorageUserCodeDic.TryAdd(code, StorageUserDto);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Looks up by the key used at registration, which is UserCode when AddStorageUser was
        /// used; returns null when absent.
        /// </summary>
        public StorageUserDto GetStorageUserByAccount(string code)
        {
            ThirdStorageUserCodeDic.TryGetValue(code, out StorageUserDto storageUserDto);
            return storageUserDto;
        }

        /// <summary>
        /// User-position links are appended without logging or de-duplication, so the same link
        /// added twice produces two intermediate rows.
        /// </summary>
        public bool AddStorageUserPosition(StorageUserPositionDto userPositionDto)
        {
            try
            {
                ThirdStorageUserPositionDtos.Add(userPositionDto);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Group memberships are also appended without a duplicate check;
        /// ActionOrgSyncIntermediateTable later matches them by MemberCode and GroupId.
        /// </summary>
        public bool AddStorageUserGroupMember(StorageGroupMember groupMember)
        {
            try
            {
                $"获取用户和用户组关联,memberCode:{groupMember.MemberCode}|groupId:{groupMember.GroupId}".SyncMessageAppend(_orgSyncSetting.ServiceName);
                ThirdStorageUserGroupMemberDtos.Add(groupMember);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same register-then-append flow as departments, keyed by group Code.
        /// </summary>
        public bool AddStorageUserGroup(StorageGroup group)
        {
            try
            {
                $"获取用户组：{group.Name}|code:{group.Code}".SyncMessageAppend(_orgSyncSetting.ServiceName);
                var addStorageUserGroup = AddStorageUserGroupByCode(group.Code, group);
                if (addStorageUserGroup)
                {
                    ThirdStorageUserGroupDtos.Add(group);
                }
                return addStorageUserGroup;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// First registration of a group code wins; later ones are logged and return false.
        /// </summary>
        public bool AddStorageUserGroupByCode(string code, StorageGroup storageGroup)
        {
            try
            {
                if (ThirdStorageUserGroupCodeDic.ContainsKey(code))
                {
                    $"存储器用户组编号：{code}，已经存在，请检查数据".SyncMessageAppend(_orgSyncSetting.ServiceName, true);
                    return false;
                }

                ThirdStorageUserGroupCodeDic.TryAdd(code, storageGroup);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region 组织同步
        /// <summary>
        /// Root ECM department chosen by ActionSyncAsync; it is passed to the executor and used as
        /// the starting node for the department sync.
        /// </summary>
        private EcmDepartmentDto TopEcmDepartment { get; set; }
        /// <summary>
        /// Only stores the two settings; it must precede the Add* calls and ActionSyncAsync, which
        /// dereference _orgSyncSetting.
        /// </summary>
        public async Task OrgSyncStart(SyncConfigDto syncConfig, OrgSyncSetting orgSyncSetting)
        {
            _syncConfig = syncConfig;
            _orgSyncSetting = orgSyncSetting;

        }
        /// <summary>
        /// ECM user looked up by OperatorAccount in SDK mode and passed to both the SDK service and
        /// the executor.
        /// </summary>
        private EcmUserDto OperatorUser { get; set; }

        /// <summary>
        /// Resolves the root node, makes sure every listed item can be found by code, and then
        /// branches on OrganizationSyncType. A type matching neither case does nothing beyond
        /// logging.
        /// </summary>
        public async Task ActionSyncAsync()
        {

            // With no OrgId configured, the top ECM department becomes the root.
            if (string.IsNullOrWhiteSpace(_orgSyncSetting.OrgId))
            {
                //如果没有配置需要同步的基准节点。默认顶级部门为同步节点
                TopEcmDepartment = await _departmentService.GetTopDepartmentAsync();
            }
            else
            {
                //获取指定节点信息,判断指定节点是职位还是部门
                var _position = await _positionService.GetPositionByCodeAsync(_orgSyncSetting.OrgId);

                // OrgId is tried first as a position code and only then as a department code.
                EcmDepartmentDto _department = null;

                // Example: OrgId "P100" matches a position whose DeptId is "d7", so the root
                // becomes department d7. If no position matches, OrgId is looked up as a
                // department code instead.
                if (_position == null)
                {
                    _department = await _departmentService.GetDepartmentByCodeAsync(_orgSyncSetting.OrgId);
                }
                else
                {
                    // If the position's department cannot be loaded, this assignment leaves the
                    // root null and the check below throws.
                    _department = await _departmentService.GetDepartmentByIdAsync(_position.DeptId);
                    TopEcmDepartment = _department;
                }

                if (_department != null)
                {
                    TopEcmDepartment = _department;
                }
                // Reached when OrgId names neither a loadable position nor a department.
                if (TopEcmDepartment == null)
                {
                    throw new Exception("未获取到选择的:" + _orgSyncSetting.OrgId + "组织节点!");
                }
            }


            // Adds any listed department whose code is missing from the dictionary; existing
            // entries are kept as they are.
            foreach (var item in ThirdStorageDepartmentDtos)
            {
                if (!ThirdStorageDepartmentCodeDic.ContainsKey(item.Code))
                {
                    ThirdStorageDepartmentCodeDic.TryAdd(item.Code, item);
                }
            }

            // Same catch-up for positions keyed by Code.
            foreach (var item in ThirdStoragePositionDtos)
            {
                if (!ThirdStoragePositionCodeDic.ContainsKey(item.Code))
                {
                    ThirdStoragePositionCodeDic.TryAdd(item.Code, item);
                }
            }

            // Same catch-up for users, keyed by UserCode to match AddStorageUser.
            foreach (var item in ThirdStorageUserDtos)
            {
                if (!ThirdStorageUserCodeDic.ContainsKey(item.UserCode))
                {
                    ThirdStorageUserCodeDic.TryAdd(item.UserCode, item);
                }
            }

            ///根据配置生成对应的同步数据
            $"组织同步方式为:{_orgSyncSetting.OrganizationSyncType}".SyncMessageAppend(_orgSyncSetting.ServiceName);

            // Either branch uses the storage collected so far, so the Get* loading has to be
            // complete before this point.
            switch (_orgSyncSetting.OrganizationSyncType)
            {
                case OrganizationSyncType.IntermediateTable:
                    await ActionOrgSyncIntermediateTable();
                    break;
                case OrganizationSyncType.Sdk:
                    await ActionOrgSyncSdk();
                    break;
            }

        }

        /// <summary>
        /// 保存ECM数据列表
        /// </summary>
        private Dictionary<string, EcmDepartmentDto> EcmDepartmentByCode { get; set; } = new Dictionary<string, EcmDepartmentDto>();
        /// <summary>
        /// 保存ECM数据列表
        /// </summary>
        private Dictionary<string, EcmDepartmentDto> EcmDepartmentByName { get; set; } = new Dictionary<string, EcmDepartmentDto>();
        /// <summary>
        /// ECM 以code为主键 相当于岗位ID
        /// </summary>
        private Dictionary<string, EcmPositionDto> EcmPositionByCode { get; set; } = new Dictionary<string, EcmPositionDto>();
        /// <summary>
        /// 用户组数据 以第三方ID为key
        /// </summary>
        private Dictionary<string, EcmGroup> EcmGroupByCode { get; set; } = new Dictionary<string, EcmGroup>();
        /// <summary>
        /// 用户组数据 以名称为key
        /// </summary>
        private Dictionary<string, EcmGroup> EcmGroupByName { get; set; } = new Dictionary<string, EcmGroup>();
        /// <summary>
        /// 用户组成员
        /// </summary>
        private List<EcmGroupMember> EcmGroupMembers { get; set; } = new List<EcmGroupMember>();
        /// <summary>
        /// ECM 以ID为主键
        /// </summary>
        private Dictionary<string, EcmPositionDto> EcmPositionById { get; set; } = new Dictionary<string, EcmPositionDto>();
        /// <summary>
        /// ECM用户职位关系数据
        /// </summary>
        private Dictionary<string, EcmUserPosition> EcmUserPositionByKey { get; set; } = new Dictionary<string, EcmUserPosition>();
        /// <summary>
        /// 用户职位数据
        /// </summary>
        private Dictionary<string, List<EcmUserPosition>> TharUserPositionsByKey = new Dictionary<string, List<EcmUserPosition>>();
        private Dictionary<string, int> EcmUserPositionByUserIdConutDic { get; set; } = new Dictionary<string, int>();
        private Dictionary<string, int> EcmUserGroupMemberByUserIdConutDic { get; set; } = new Dictionary<string, int>();
        private Dictionary<string, int> EcmGroupMemberByUserIdConutDic { get; set; } = new Dictionary<string, int>();
        /// <summary>
        /// Maps an ECM department id to its name, used only for logging. Being a dictionary, an id
        /// queued both by an IsDelete flag and by the discrepancy check is deleted once.
        /// </summary>
        private Dictionary<string, string> DelDepartments { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// Maps an ECM position id to its name; filled in SDK mode and drained by DelPositionAsync.
        /// </summary>
        private Dictionary<string, string> DelPositions { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Maps an ECM group id to its name for ECM groups missing from the third-party data.
        /// </summary>
        private Dictionary<string, string> DelGroup { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// Turns each storage list into intermediate-table rows, inserted in batches of 4000 (1000
        /// for users), then starts the server-side sync for ConfigTitle. Example: 9000 departments
        /// produce inserts of 4000, 4000 and 1000. An empty list produces no insert call at all.
        /// </summary>
        private async Task ActionOrgSyncIntermediateTable()
        {

            var departmentModels = new List<SyncDepartmentModel>();
            var deptIndex = 0;
            var deptCount = 0;
            foreach (var store in ThirdStorageDepartmentDtos)
            {
                //按照第三方部门数据生成对应的中间表同步数据 
                departmentModels.Add(new SyncDepartmentModel()
                {
                    DeptCode = store.Code,
                    DeptName = store.Name,
                    DeptParentCode = store.ParentId,
                    SyncType = _syncConfig.ConfigId,
                    Versions = _syncConfig.Versions
                });
                deptCount++;
                deptIndex++;
                // Flushes when the batch reaches 4000 or the last item has been added; deptCount
                // is never reset, so it tracks the position in the whole list.
                if (deptIndex == 4000 || (ThirdStorageDepartmentDtos.Count == deptCount))
                {
                    // Only the batch index is reset; reusing the same list after Clear starts the
                    // next batch empty.
                    deptIndex = 0;
                    //插入部门到中间表
                    await _syncOrganizationProvider.InsertSyncDepartmentAsync(departmentModels);
                    departmentModels.Clear();
                }
            }


            var syncPositionModels = new List<SyncPositionModel>();
            var positionCount = 0;
            var positionIndex = 0;
            foreach (var store in ThirdStoragePositionDtos)
            {
                //按照第三方职位数据生成对应的中间表同步数据 
                syncPositionModels.Add(new SyncPositionModel()
                {
                    PositionCode = store.Code,
                    PositionName = store.Name,
                    PositionParentCode = store.ParentId,
                    PositionRemark = store.Remark,
                    Type = _syncConfig.ConfigType,
                    Versions = _syncConfig.Versions
                });
                positionIndex++;
                positionCount++;
                // Same flush rule as departments: a full batch of 4000 or the final position.
                if (positionIndex == 4000 || (positionCount == ThirdStoragePositionDtos.Count))
                {
                    //插入职位到中间表
                    await _syncOrganizationProvider.InsertSyncPositionAsync(syncPositionModels);
                    positionIndex = 0;
                    syncPositionModels.Clear();
                }
            }

            // A null or false IsSyncGroup skips group rows; users then get an empty UserGroups
            // value.
            if (_orgSyncSetting.IsSyncGroup == true)//组同步
            {
                //是否同步用户组，没有同步可以不走这个循环
                var syncUserGroupModels = new List<SyncUserGroupModel>();
                var groupIndex = 0;
                var groupCount = 0;
                foreach (var group in ThirdStorageUserGroupDtos)
                {
                    syncUserGroupModels.Add(new SyncUserGroupModel()
                    {
                        GroupGroupid = group.Code,
                        GroupGroupname = group.Name,
                        Type = _syncConfig.ConfigId,
                        Versions = _syncConfig.Versions,
                    });
                    groupIndex++;
                    groupCount++;
                    // Group batches flush at 4000 or on the last group.
                    if (groupIndex == 4000 || (ThirdStorageUserGroupDtos.Count == groupCount))
                    {
                        //插入用户组到中间表
                        await _syncOrganizationProvider.InsertSyncUserGroupAsync(syncUserGroupModels);
                        groupIndex = 0;
                        syncUserGroupModels.Clear();
                    }
                }
            }

            var userModels = new List<SyncUserModel>();
            var userIndex = 0;
            var userCount = 0;
            foreach (var item in ThirdStorageUserDtos)
            {
                userIndex++;
                userCount++;
                // Builds a comma-joined list of this user's group codes, including only groups
                // that were registered. Example: memberships to G1, G2 and an unregistered G9 give
                // "G1,G2". Both lists are scanned once per user.
                var userGroupIds = "";
                if (_orgSyncSetting.IsSyncGroup == true)//组同步
                {
                    //是否同步用户组，没有同步可以不走这个循环

                    var groupMemberDto = ThirdStorageUserGroupMemberDtos.Where(w => (w.MemberCode == item.UserCode));

                    foreach (var groupMember in groupMemberDto)
                    {
                        var storUserGroupDto = ThirdStorageUserGroupDtos.Where(x => x.Code == groupMember.GroupId).FirstOrDefault();

                        if (storUserGroupDto != null)
                        {
                            if (!string.IsNullOrWhiteSpace(groupMember.GroupId))
                            {
                                userGroupIds += groupMember.GroupId + ",";
                            }
                        }
                    }

                    // Removes the trailing comma left by the loop; with no matches the value stays
                    // an empty string.
                    userGroupIds = userGroupIds.TrimEnd(',');
                }
                userModels.Add(new SyncUserModel()
                {
                    Versions = _syncConfig.Versions,
                    Type = _syncConfig.ConfigId,
                    UserAccount = item.UserAccount,
                    UserCode = item.UserCode,
                    UserDeptcode = item.DepartmentCode,
                    UserEmail = item.UserEmail,
                    UserGender = item.UserGender.ToString() ?? "",
                    UserGroups = userGroupIds,
                    UserMobile = item.UserMobile,
                    UserName = item.UserName,
                    UserRemark = item.UserRemark,
                    UserTelphone = item.UserTelephone,
                    UserStatus = ((int)item.UserStatus).ToString() ?? ""
                }
                );
                // User batches flush at 1000 rows or on the last user.
                if (userIndex == 1000 || (ThirdStorageUserDtos.Count == userCount))
                {
                    userIndex = 0;
                    // A failed insert is printed to the console and rethrown, so later batches and
                    // StartOrgSyncAsync do not run, while batches already inserted remain.
                    try
                    {
                        //插入用户中间表
                        await _syncOrganizationProvider.InsertSyncUserAsync(userModels);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                        throw;
                    }
                    userModels.Clear();
                }
            }
            var userPositionModels = new List<SyncUserPositionModel>();
            var userPositionIndex = 0;
            var userPositionCount = 0;
            foreach (var userPosition in ThirdStorageUserPositionDtos)
            {
                // Each row gets a fresh 32-hex-digit GUID ("N" format) as its id, and IsMain is
                // written as "1" or "0".
                userPositionModels.Add(new SyncUserPositionModel()
                {
                    Type = _syncConfig.ConfigId,
                    UpIsmain = userPosition.IsMain ? "1" : "0",
                    UpPositionid = userPosition.OrgCode,
                    UpUserid = userPosition.UserCode,
                    UpUpid = Guid.NewGuid().ToString("N"),
                    Versions = _syncConfig.Versions
                });
                userPositionCount++;
                userPositionIndex++;
                // User-position rows flush at 4000 or on the last link.
                if (userPositionIndex == 4000 || (ThirdStorageUserPositionDtos.Count == userPositionCount))
                {
                    userPositionIndex = 0;
                    //插入用户职位中间表
                    await _syncOrganizationProvider.InsertSyncUserPositionAsync(userPositionModels);
                    userPositionModels.Clear();
                }
            }

            //开始同步，生成主数据
            await _syncOrganizationProvider.StartOrgSyncAsync(_syncConfig.ConfigTitle);
        }
        /// <summary>
        /// Caches ECM departments, positions, groups, memberships and user-position links, queues
        /// the deletions, and then runs the executor. The order is departments, groups, users, then
        /// position deletes and department deletes.
        /// </summary>
        private async Task ActionOrgSyncSdk()
        {

            // Base address for the SDK; switched to https only when HTTP_PROTOCOL_TYPE equals
            // "https" ignoring case, and an unset variable leaves http.
            var url = "http://nginx/";


            if ((Environment.GetEnvironmentVariable("HTTP_PROTOCOL_TYPE") ?? "").Equals("https", StringComparison.OrdinalIgnoreCase))
            {
                url = "https://nginx/";
            }
            //执行混合模式
            //初始化sdk
            $"正在执行混合模式同步".SyncMessageAppend(_orgSyncSetting.ServiceName);
            // Needs OperatorAccount to match an ECM user; the result is passed on as is, even when
            // null.
            OperatorUser = await _userService.GetEcmUserInfoByAccountAsync(_orgSyncSetting.OperatorAccount);

            // A new SDK service is built on every run and kept in a field for the deletion
            // methods.
            organizationSdkService = new OrganizationSdkService(OrganizationSyncType.Sdk, _authenticationService, _orgSyncSetting, _userService, _dockingHttpClient, _syncOrganizationProvider, OperatorUser, url);
            var deptList = await _departmentService.GetDepartmentAutoPagesAsync();

            #region ECM 缓存
            //获取部门列表
            foreach (var item in deptList)
            {
                // TryAdd keeps the first ECM department for a repeated code or name and drops
                // later ones silently.
                EcmDepartmentByCode.TryAdd(item.Code, item);
                EcmDepartmentByName.TryAdd(item.Name, item);
            }
            $"ECM部门数据量为:{deptList.Count}".SyncMessageAppend(_orgSyncSetting.ServiceName);

            $"正在获取ECM职位数据".SyncMessageAppend(_orgSyncSetting.ServiceName);
            //获取职位列表
            var positions = await _positionService.GetPositionsAutoPagesAsync();
            foreach (var item in positions)
            {
                // Positions are indexed both by ECM id and by code so the executor can resolve
                // either.
                EcmPositionById.TryAdd(item.ID, item);
                EcmPositionByCode.TryAdd(item.Code, item);
                // Discrepancy deletion for positions covers only ECM positions that carry a
                // ThirdPartId, have PositionType 4, and whose code is absent from the third-party
                // codes.
                if (_orgSyncSetting.IsDiscrepancyDel == true)
                {
                    if (!string.IsNullOrWhiteSpace(item.ThirdPartId) && item.PositionType == 4)
                    {
                        if (!ThirdStoragePositionCodeDic.ContainsKey(item.Code))
                        {
                            DelPositions.TryAdd(item.ID, item.Name);
                        }
                    }
                }
            }
            //第三方标记删除的职位需要在ECM中删除
            var q = ThirdStoragePositionDtos.Where(w => w.IsDelete == true);
            // Third-party positions flagged IsDelete are queued too, but only when an ECM position
            // with the same code exists.
            foreach (var item in q)
            {
                if (EcmPositionByCode.TryGetValue(item.Code, out EcmPositionDto ecmPositionDto))
                {
                    DelPositions.TryAdd(ecmPositionDto.ID, ecmPositionDto.Name);
                }
            }

            $"需要删除ECM职位数据量为:{DelPositions.Count}".SyncMessageAppend(_orgSyncSetting.ServiceName);

            $"ECM职位数据量为:{positions.Count}".SyncMessageAppend(_orgSyncSetting.ServiceName);

            $"正在获取ECM用户组数据".SyncMessageAppend(_orgSyncSetting.ServiceName);
            var userGroups = await _userGroupDataProvider.GetUserGroupsAutoPageAsync();
            foreach (var item in userGroups)
            {
                EcmGroupByCode.TryAdd(item.Code, item);
                EcmGroupByName.TryAdd(item.Name, item);
                // Unlike departments and positions, any ECM group whose code is missing from the
                // third-party group codes is queued here, with no ThirdPartId check.
                if (_orgSyncSetting.IsDiscrepancyDel == true)
                {
                    if (!ThirdStorageUserGroupCodeDic.ContainsKey(item.Code))
                    {
                        DelGroup.TryAdd(item.ID, item.Name);
                    }
                }
            }

            $"ECM用户组数据量为:{userGroups.Count}".SyncMessageAppend(_orgSyncSetting.ServiceName);

            // The memberships are copied into EcmGroupMembers, which is handed to the executor.
            var ecmGroupMembers = await _userGroupDataProvider.GetEcmGroupMembersAutoAsync();

            foreach (var item in ecmGroupMembers)
            {
                EcmGroupMembers.Add(item);
            }

            // Counts memberships per ECM member id; for example, a user in three groups maps to 3.
            foreach (var item in ecmGroupMembers.GroupBy(x => x.MemberId))
            {
                EcmUserGroupMemberByUserIdConutDic.TryAdd(item.Key, item.Count());
            }

            var ecmUserPositions = await _userPositionDataProvirder.GetEcmUserPositionsAutoPageAsync();
            foreach (var item in ecmUserPositions)
            {
                // Keys each link by a hash of user id, position id and the Main flag, so a second
                // link with the same triple is dropped by TryAdd.
                var cryptographyStr = Cryptography.Md5Encrypt(item.UserId + item.PositionId + item.Main.ToString(), true, 32);
                EcmUserPositionByKey.TryAdd(cryptographyStr, item);
            }
            // Counts links per user id, giving the executor the number of ECM positions each user
            // currently holds.
            foreach (var item in ecmUserPositions.GroupBy(g => g.UserId))
            {
                EcmUserPositionByUserIdConutDic.TryAdd(item.Key, item.Count());
            }
            #endregion


            //差量：  存储器 第三方数据删除的同步ECM
            var storDelDeptDtos = ThirdStorageDepartmentDtos.Where(w => w.IsDelete == true).ToList();
            // Third-party departments flagged IsDelete are queued only if ECM has a department
            // with the same code.
            foreach (var store in storDelDeptDtos)
            {
                var deptCode = store.Code;
                if (EcmDepartmentByCode.TryGetValue(deptCode, out EcmDepartmentDto ecmDepartmentDto))
                {
                    DelDepartments.TryAdd(ecmDepartmentDto.ID, ecmDepartmentDto.Name);
                }
            }
            //差量：  存储器 无但是 ECM 有的数据需要进行删除
            if (_orgSyncSetting.IsDiscrepancyDel == true)
            {
                // Only ECM departments carrying a ThirdPartId are candidates, so departments
                // without one are never queued here. IsDelete-flagged codes are still in the
                // dictionary, which is why the loop above handles them.
                foreach (var ecm in deptList)
                {
                    if (!string.IsNullOrWhiteSpace(ecm.ThirdPartId))
                    {
                        if (!ThirdStorageDepartmentCodeDic.ContainsKey(ecm.Code))
                        {
                            DelDepartments.TryAdd(ecm.ID, ecm.Name);
                        }
                    }
                }
                $"差量需要删除的ECM部门数据量为:{DelDepartments.Count}".SyncMessageAppend(_orgSyncSetting.ServiceName);
            }

            //开始 部门同步，职位同步，人员同步
            _executeOrgSyncService.Init(
                ThirdStorageDepartmentDtos,
                ThirdStoragePositionDtos,
                ThirdStorageUserDtos,
                ThirdStorageUserPositionDtos,
                ThirdStorageUserGroupMemberDtos,
                EcmGroupMembers,
                ThirdStorageUserGroupDtos,
                ThirdStorageUserCodeDic,
                TharUserPositionsByKey,
                EcmDepartmentByCode,
                EcmDepartmentByName,
                EcmPositionById,
                EcmPositionByCode,
                EcmUserPositionByKey,
                EcmGroupByCode,
                EcmGroupByName,
                EcmUserPositionByUserIdConutDic,
                EcmUserGroupMemberByUserIdConutDic,
                organizationSdkService,
                _orgSyncSetting,
                _appSettinsService,
                TopEcmDepartment,
                OperatorUser);

            //获取能获取到的最顶级部门数据  从业务侧获取需要同步的顶级部门
            GetSyncTopDepartment("");
            $"获取到的顶级部门:{oldTopDept}".SyncMessageAppend(_orgSyncSetting.ServiceName);
            //部门同步
            $"开始同步部门".SyncMessageAppend(_orgSyncSetting.ServiceName);
            // Department sync starts with no parent and uses the resolved root ECM department as
            // its anchor.
            await _executeOrgSyncService.SyncDepartment(null, TopEcmDepartment);
            //用户组同步 
            if (_orgSyncSetting.IsSyncGroup == true)
            {
                $"开始同步用户组".SyncMessageAppend(_orgSyncSetting.ServiceName);
                // Group sync runs only when IsSyncGroup is true, and it runs before users so that
                // memberships can be matched.
                await _executeOrgSyncService.SyncGroupAsync();
            }
            // After the department and group steps, the department and position lists are emptied,
            // while their code dictionaries keep their entries.
            ThirdStorageDepartmentDtos.Clear();
            ThirdStoragePositionDtos.Clear();
            //(所有人员，兼职，主职) 同步
            $"开始同步用户".SyncMessageAppend(_orgSyncSetting.ServiceName);
            // The user step covers main and part-time positions; afterwards the user list and user
            // dictionary are emptied.
            await _executeOrgSyncService.SyncUserAsync();
            ThirdStorageUserCodeDic.Clear();
            ThirdStorageUserDtos.Clear();
            $"开始删除职位".SyncMessageAppend(_orgSyncSetting.ServiceName);
            // Positions are deleted before departments.
            await DelPositionAsync();
            //强制删除本组织树下所有部门或者差量删除不在第三方数据中的 部门
            $"开始删除部门".SyncMessageAppend(_orgSyncSetting.ServiceName);
            await DelDepartmentAsync();

        }

        /// <summary>
        /// 删除部门
        /// </summary>
        /// <returns></returns>
        public async Task DelDepartmentAsync()
        {
            // Deletes each queued department by ECM id through the SDK service; an exception stops
            // the loop and leaves the remaining ids undeleted.
            foreach (var item in DelDepartments)
            {
                $"正在删除部门:{item.Key}|name:{item.Value}".SyncMessageAppend(_orgSyncSetting.ServiceName);
                await organizationSdkService.DeleteDepartmentAsync(item.Key);
            }
        }
        /// <summary>
        /// 删除职位
        /// </summary>
        /// <returns></returns>
        public async Task DelPositionAsync()
        {
            // Same pattern for positions; this needs organizationSdkService, which only
            // ActionOrgSyncSdk creates.
            foreach (var item in DelPositions)
            {
                $"正在删除职位:{item.Key}|name:{item.Value}".SyncMessageAppend(_orgSyncSetting.ServiceName);
                await organizationSdkService.DeletePositionAsync(item.Key);
            }
        }
        #endregion

        #region 同步顶级节点

        /// <summary>
        /// Holds the last code visited by GetSyncTopDepartment, and it is logged as the top
        /// department; it persists between runs on the same instance.
        /// </summary>
        private string oldTopDept { get; set; } = "";
        /// <summary>
        /// 寻找同步的顶级部门
        /// </summary>
        /// <param name="topVal"></param>
        private void GetSyncTopDepartment(string topVal)
        {
            var isReturn = false;
            // Stops when asked for the code just visited, which ends the walk for a department
            // whose parent is itself.
            if (!string.IsNullOrWhiteSpace(oldTopDept) && (oldTopDept == topVal))
            {
                isReturn = true;
                return;
            }

            oldTopDept = topVal;

            // An empty value means start from every department; otherwise only departments whose
            // Code matches are followed.
            var item = string.IsNullOrEmpty(topVal) ? ThirdStorageDepartmentDtos : ThirdStorageDepartmentDtos.Where(e => e.Code == topVal);


            foreach (var item2 in item)
            {

                if (isReturn)
                {
                    return;
                }

                // A blank parent ends this whole call, so the remaining departments at this level
                // are not examined.
                if (string.IsNullOrWhiteSpace(item2.ParentId))
                {
                    return;
                }

                // Recursion depth grows with the length of the parent chain, one level per
                // ancestor.
                GetSyncTopDepartment(item2.ParentId);
            }


        }

        #endregion

    }
}
