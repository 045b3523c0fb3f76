/*
 * Looks up a user group by its code through the data provider and returns it as an
 * EcmUserGroupDto, or null when no group matches.
 */
using TelteBex.Data;
using TelteBex.Entity;
using Furion.DependencyInjection;
using Mapster;
using MapsterMapper;
using System.Threading.Tasks;

namespace TelteBex.Core
{
    public class UserGroupService : ITransient, IPrivateDependency
    {
        private readonly IMapper _mapper;
        private readonly UserGroupDataProvider _userGroupData;

        public UserGroupService(IMapper mapper, UserGroupDataProvider userGroupData)
        {
            _userGroupData = userGroupData;
            _mapper = mapper;
        }

        /// <summary>
        ///     通过Code查询用户组
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public async Task<EcmUserGroupDto> GetUserGroupByCodeAsync(string code)
        {
            // Starts as null so that a missing group yields null rather than a mapped object with
            // default values. Mapping runs only when the provider finds a group.
            EcmUserGroupDto ecmUserGroupDto = null;
            EcmGroup userGroup = await _userGroupData.GetUserGroupByCodeAsync(code);
            if (userGroup != null)
            {
                ecmUserGroupDto = _mapper.Map<EcmUserGroupDto>(userGroup);
            }

            return ecmUserGroupDto;
        }
    }
}
