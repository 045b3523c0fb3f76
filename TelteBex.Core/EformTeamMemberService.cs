using TelteBex.Data.Third;
using TelteBex.Data.InbizEntity;
using Furion.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelteBex.Core
{
    /// <summary>
    /// 团队成员表 eform_zc_ecm_teammember
    /// </summary>
    public class EformTeamMemberService : ITransient, IPrivateDependency
    {
        private readonly ThirdDatabaseProvider _thirdDatabaseProvider;
        private readonly UserService _userService;

        public EformTeamMemberService(ThirdDatabaseProvider thirdDatabaseProvider, UserService userService)
        {
            _thirdDatabaseProvider = thirdDatabaseProvider;
            _userService = userService;
        }

        /// <summary>
        ///     把用户（账号）记为团队的成员，操作人为 account
        /// </summary>
        public async Task<SaveResult> SaveUserList(string account, List<string> users, Team team)
        {
            var operatorUser = await _userService.GetEcmUserInfoByAccountAsync(account);
            var members = new List<EformTeamMember>();
            foreach (var userAccount in users ?? new List<string>())
            {
                var user = await _userService.GetEcmUserInfoByAccountAsync(userAccount);
                if (user == null)
                {
                    return new SaveResult { Success = false, Message = "用户不存在:" + userAccount };
                }

                members.Add(new EformTeamMember
                {
                    Id = Guid.NewGuid().ToString("N"),
                    CreateTime = DateTime.Now,
                    UpdateTime = DateTime.Now,
                    CreateId = operatorUser?.UserId,
                    UpdateId = operatorUser?.UserId,
                    TeamId = team.ID,
                    BatchNo = team.ID,
                    UserId = user.UserId,
                    UserAccount = user.UserAccount,
                    UserStr = user.UserName,
                    UserDeptId = user.UserMaindid,
                    UserStatus = "1",
                    IsTakeEffect = "1"
                });
            }

            var saved = await CreateTeamMebers(members);
            return new SaveResult { Success = saved };
        }

        /// <summary>
        ///     批量保存团队成员
        /// </summary>
        public async Task<bool> CreateTeamMebers(List<EformTeamMember> members)
        {
            return await _thirdDatabaseProvider.InsertRangeAsync(members) == members.Count;
        }

        public class SaveResult
        {
            public bool Success { get; set; }

            public string Message { get; set; }
        }
    }
}
