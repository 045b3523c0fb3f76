using TelteBex.Entity;
using TelteBex.Extensions;
using Furion.DependencyInjection;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelteBex.Core.Orgsync.EcmService
{
    /// <summary>
    /// SDK 模式的组织同步：按第三方数据在 ECM 中创建或更新部门、职位、用户组和用户，注销离职用户
    /// </summary>
    public class ExecuteOrgSyncService : ITransient
    {
        private readonly UserService _userService;

        private List<StorageDepartmentDto> _departments;
        private List<StoragePositionDto> _positions;
        private List<StorageUserDto> _users;
        private List<StorageUserPositionDto> _userPositions;
        private List<StorageGroupMember> _groupMembers;
        private List<StorageGroup> _groups;
        private Dictionary<string, EcmDepartmentDto> _ecmDepartmentByCode;
        private Dictionary<string, EcmPositionDto> _ecmPositionById;
        private Dictionary<string, EcmPositionDto> _ecmPositionByCode;
        private Dictionary<string, EcmGroup> _ecmGroupByCode;
        private OrganizationSdkService _organizationSdkService;
        private OrgSyncSetting _orgSyncSetting;
        private EcmDepartmentDto _topDepartment;

        public ExecuteOrgSyncService(UserService userService)
        {
            _userService = userService;
        }

        /// <summary>
        /// 传入第三方数据与 ECM 现有数据
        /// </summary>
        public void Init(List<StorageDepartmentDto> departments, List<StoragePositionDto> positions, List<StorageUserDto> users,
            List<StorageUserPositionDto> userPositions, List<StorageGroupMember> groupMembers, List<EcmGroupMember> ecmGroupMembers, List<StorageGroup> groups,
            Dictionary<string, StorageUserDto> userByCode, Dictionary<string, List<EcmUserPosition>> userPositionsByKey,
            Dictionary<string, EcmDepartmentDto> ecmDepartmentByCode, Dictionary<string, EcmDepartmentDto> ecmDepartmentByName,
            Dictionary<string, EcmPositionDto> ecmPositionById, Dictionary<string, EcmPositionDto> ecmPositionByCode,
            Dictionary<string, EcmUserPosition> ecmUserPositionByKey, Dictionary<string, EcmGroup> ecmGroupByCode, Dictionary<string, EcmGroup> ecmGroupByName,
            Dictionary<string, int> ecmUserPositionCountByUserId, Dictionary<string, int> ecmGroupMemberCountByUserId,
            OrganizationSdkService organizationSdkService, OrgSyncSetting orgSyncSetting, AppSettinsService appSettinsService,
            EcmDepartmentDto topDepartment, EcmUserDto operatorUser)
        {
            _departments = departments;
            _positions = positions;
            _users = users;
            _userPositions = userPositions;
            _groupMembers = groupMembers;
            _groups = groups;
            _ecmDepartmentByCode = ecmDepartmentByCode;
            _ecmPositionById = ecmPositionById;
            _ecmPositionByCode = ecmPositionByCode;
            _ecmGroupByCode = ecmGroupByCode;
            _organizationSdkService = organizationSdkService;
            _orgSyncSetting = orgSyncSetting;
            _topDepartment = topDepartment;
        }

        private void Message(string message, bool isError = false) => message.SyncMessageAppend(_orgSyncSetting.ServiceName, isError);

        /// <summary>
        /// 记下一次 ECM 操作及其结果
        /// </summary>
        private void Message(string action, OrgResult result) => Message($"{action}|{(result.Success ? "成功" : "失败:" + result.Message)}", !result.Success);

        /// <summary>
        /// 同步 parentCode 下的第三方部门到 ECM 部门 parent 之下（parentCode 为空时为第三方的顶级部门），然后同步职位
        /// </summary>
        public async Task SyncDepartment(string parentCode, EcmDepartmentDto parent)
        {
            var codes = new HashSet<string>(_departments.Select(d => d.Code));
            var children = _departments.Where(d => d.IsDelete != true && (parentCode == null
                ? string.IsNullOrWhiteSpace(d.ParentId) || !codes.Contains(d.ParentId)
                : d.ParentId == parentCode)).ToList();
            foreach (var dept in children)
            {
                EcmDepartmentDto ecmDept;
                if (_ecmDepartmentByCode.TryGetValue(dept.Code, out ecmDept))
                {
                    if (ecmDept.Name != dept.Name || ecmDept.ParentId != parent.ID)
                    {
                        ecmDept.Name = dept.Name;
                        ecmDept.ParentId = parent.ID;
                        var changed = await _organizationSdkService.ChangeDepartmentAsync(ecmDept, parent);
                        Message($"更新部门:{dept.Name}|code:{dept.Code}", changed);
                    }
                }
                else
                {
                    var created = await _organizationSdkService.CreateDepartmentAsync(new StorageDepartmentDto
                    {
                        Code = dept.Code,
                        Name = dept.Name,
                        ParentId = parent.ID,
                        Remark = dept.Remark,
                        Sort = dept.Sort,
                        ThirdPartId = dept.ThirdPartId ?? dept.Code
                    });
                    Message($"创建部门:{dept.Name}|code:{dept.Code}", created);
                    if (!created.Success)
                    {
                        continue;
                    }

                    ecmDept = new EcmDepartmentDto { ID = created.Id, Code = dept.Code, Name = dept.Name, ParentId = parent.ID, IdentityId = created.IdentityId, MasterPositionId = created.PositionId };
                    _ecmDepartmentByCode[dept.Code] = ecmDept;
                    var master = new EcmPositionDto { ID = created.PositionId, Code = dept.Code, Name = dept.Name, DeptId = created.Id, IdentityId = created.PositionIdentytiId, PositionType = 1 };
                    _ecmPositionById[master.ID] = master;
                    _ecmPositionByCode.TryAdd(dept.Code, master);
                }

                await SyncDepartment(dept.Code, ecmDept);
            }

            if (parentCode == null)
            {
                await SyncPositionsAsync();
            }
        }

        /// <summary>
        /// 职位挂在上级职位下；上级为部门编码时挂在部门的主职位下
        /// </summary>
        private async Task SyncPositionsAsync()
        {
            var pending = _positions.Where(p => p.IsDelete != true).ToList();
            while (pending.Count > 0)
            {
                var ready = pending.Where(p => ParentPositionId(p.ParentId) != null).ToList();
                if (ready.Count == 0)
                {
                    pending.ForEach(p => Message($"职位{p.Name}|code:{p.Code}的上级{p.ParentId}不存在", true));
                    return;
                }

                foreach (var position in ready)
                {
                    pending.Remove(position);
                    var parentId = ParentPositionId(position.ParentId);
                    if (_ecmPositionByCode.TryGetValue(position.Code, out var ecmPosition))
                    {
                        if (ecmPosition.Name != position.Name || ecmPosition.ParentId != parentId)
                        {
                            ecmPosition.Name = position.Name;
                            ecmPosition.ParentId = parentId;
                            var changed = await _organizationSdkService.ChangePositionAsync(ecmPosition);
                            Message($"更新职位:{position.Name}|code:{position.Code}", changed);
                        }

                        continue;
                    }

                    var created = await _organizationSdkService.CreatePositionAsync(new StoragePositionDto
                    {
                        Code = position.Code,
                        Name = position.Name,
                        ParentId = parentId,
                        Remark = position.Remark,
                        Sort = position.Sort
                    });
                    Message($"创建职位:{position.Name}|code:{position.Code}", created);
                    if (created.Success)
                    {
                        var deptId = _ecmPositionById.TryGetValue(parentId, out var parent) ? parent.DeptId : null;
                        var ecmCreated = new EcmPositionDto { ID = created.Id, Code = position.Code, Name = position.Name, ParentId = parentId, DeptId = deptId, IdentityId = created.IdentityId };
                        _ecmPositionById[created.Id] = ecmCreated;
                        _ecmPositionByCode[position.Code] = ecmCreated;
                    }
                }
            }
        }

        private string ParentPositionId(string parentCode)
        {
            if (string.IsNullOrWhiteSpace(parentCode))
            {
                return _topDepartment.MasterPositionId;
            }

            return _ecmDepartmentByCode.TryGetValue(parentCode, out var dept) ? dept.MasterPositionId
                : _ecmPositionByCode.TryGetValue(parentCode, out var position) ? position.ID : null;
        }

        /// <summary>
        /// 创建或更新用户组
        /// </summary>
        public async Task SyncGroupAsync()
        {
            foreach (var group in _groups)
            {
                if (_ecmGroupByCode.TryGetValue(group.Code, out var ecmGroup))
                {
                    if (ecmGroup.Name != group.Name)
                    {
                        var changed = await _organizationSdkService.ChangeUserGroupAsync(new EcmUserGroupDto { Id = ecmGroup.ID, Code = group.Code, Name = group.Name, Remark = group.Remark });
                        ecmGroup.Name = group.Name;
                        Message($"更新用户组:{group.Name}|code:{group.Code}", changed);
                    }

                    continue;
                }

                var created = await _organizationSdkService.CreateUserGroupAsync(new EcmUserGroupDto { Code = group.Code, Name = group.Name, Remark = group.Remark });
                Message($"创建用户组:{group.Name}|code:{group.Code}", created);
                if (created.Success)
                {
                    _ecmGroupByCode[group.Code] = new EcmGroup { ID = created.Id, Code = group.Code, Name = group.Name };
                }
            }
        }

        /// <summary>
        /// 创建、更新、激活用户，注销离职用户
        /// </summary>
        public async Task SyncUserAsync()
        {
            foreach (var user in _users)
            {
                var ecmUser = await _userService.GetEcmUserInfoByAccountAsync(user.UserAccount);
                if (user.UserStatus == UserStatus.Resign)
                {
                    if (ecmUser != null && ecmUser.UserStatus != UserStatus.Resign)
                    {
                        var logoff = await _organizationSdkService.LogffUserAsync(ecmUser.UserId);
                        Message($"注销离职用户:{user.UserName}|account:{user.UserAccount}", logoff);
                    }

                    continue;
                }

                var positions = UserPositions(user);
                if (positions.Count == 0)
                {
                    Message($"用户{user.UserName}|account:{user.UserAccount}没有可用的部门或职位", true);
                    continue;
                }

                var groupIds = string.Join(",", _groupMembers.Where(m => m.MemberCode == user.UserCode)
                    .Select(m => _ecmGroupByCode.TryGetValue(m.GroupId, out var group) ? group.ID : null).Where(id => id != null).Distinct());
                var main = positions.First(p => p.IsMain).PositionId;
                var dto = ecmUser ?? new EcmUserDto { UserOrigin = 4 };
                dto.UserAccount = user.UserAccount;
                dto.UserCode = user.UserCode;
                dto.UserName = user.UserName;
                dto.UserEmail = user.UserEmail;
                dto.UserMobile = user.UserMobile;
                dto.UserTelephone = user.UserTelephone;
                dto.UserFax = user.UserFax;
                dto.UserRemark = user.UserRemark;
                dto.UserThirdPartId = user.UserThirdPartId;
                dto.UserGender = user.UserGender;
                dto.UserSort = user.UserSort;
                dto.UserMainpid = main;
                dto.UserMaindid = _ecmPositionById.TryGetValue(main, out var mainPosition) ? mainPosition.DeptId : null;

                OrgResult result;
                if (ecmUser == null)
                {
                    result = await _organizationSdkService.CreateUsersAsync(dto, positions, groupIds);
                    Message($"创建用户:{user.UserName}|account:{user.UserAccount}", result);
                    continue;
                }

                if (ecmUser.UserStatus == UserStatus.Resign)
                {
                    result = await _organizationSdkService.ActivateUser(ecmUser.UserId, positions.Select(p => p.PositionId).ToList(), main);
                    Message($"激活用户:{user.UserName}|account:{user.UserAccount}", result);
                }

                result = await _organizationSdkService.ChangeUserAsync(dto, positions, groupIds);
                Message($"更新用户:{user.UserName}|account:{user.UserAccount}", result);
            }
        }

        /// <summary>
        /// 用户在 ECM 中的职位：第三方的用户职位关系，没有主职位时以用户的职位或部门为主职位，有主职位时用户的职位是兼职职位，主职位只有一个
        /// </summary>
        private List<OrgPositionV2Dto> UserPositions(StorageUserDto user)
        {
            var relations = _userPositions.Where(p => p.UserCode == user.UserCode).Select(p => (p.OrgCode, p.IsMain)).ToList();
            if (!relations.Any(r => r.IsMain))
            {
                relations.Insert(0, (string.IsNullOrWhiteSpace(user.PositionCode) ? user.DepartmentCode : user.PositionCode, true));
            }
            else if (!string.IsNullOrWhiteSpace(user.PositionCode) && relations.All(r => r.OrgCode != user.PositionCode))
            {
                relations.Add((user.PositionCode, false));
            }

            var positions = new List<OrgPositionV2Dto>();
            foreach (var (orgCode, isMain) in relations.OrderByDescending(r => r.IsMain))
            {
                var positionId = string.IsNullOrWhiteSpace(orgCode) ? null
                    : _ecmPositionByCode.TryGetValue(orgCode, out var position) ? position.ID
                    : _ecmDepartmentByCode.TryGetValue(orgCode, out var dept) ? dept.MasterPositionId : null;
                if (positionId != null && positions.All(p => p.PositionId != positionId))
                {
                    positions.Add(new OrgPositionV2Dto { IsMain = isMain && positions.All(p => !p.IsMain), PositionId = positionId });
                }
            }

            if (positions.Count > 0 && positions.All(p => !p.IsMain))
            {
                positions[0].IsMain = true;
            }

            return positions;
        }
    }
}
