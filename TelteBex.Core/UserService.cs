/*
 * Wraps the user data provider. Each lookup (by account, code, third-party ID, email, mobile or
 * numeric ID) fetches an entity and maps it to EcmUserDto with Mapster, returning null when
 * nothing is found. GetEcmUserInfoByKeyAsync chains three of these lookups to resolve a single
 * free-form key. Writes go the other way: DTOs are mapped back to EcmUser entities before the
 * provider stores them.
 */
using TelteBex.Data;
using TelteBex.Data.Third;
using TelteBex.Entity;
using Furion.DependencyInjection;
using Furion.DynamicApiController;
using Furion.FriendlyException;
using Mapster;
using MapsterMapper;
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelteBex.Core
{
    public class UserService : ITransient, IPrivateDependency
    {
        private readonly UserDataProvider _userDataProvider;
        private readonly IMapper _mapsterMapper;
        private readonly ThirdDatabaseProvider _thirdDatabaseProvider;

        public UserService(UserDataProvider userDataProvider, IMapper mapsterMapper, ThirdDatabaseProvider thirdDatabaseProvider)
        {
            _userDataProvider = userDataProvider;
            _mapsterMapper = mapsterMapper;
            _thirdDatabaseProvider = thirdDatabaseProvider;
        }

        #region  修改用户信息
        /// <summary>
        ///     修改用户第三方唯一ID
        /// </summary>
        /// <param name="useraccount"></param>
        /// <param name="userThirdPartId"></param>
        /// <returns></returns>
        public async Task<int> UpdateUserThirdPartIdAsync(string useraccount, string userThirdPartId)
        {
            // Passes the provider's integer result straight through. This layer adds no checks on
            // the account or the ID.
            return await _userDataProvider.UpdateUserThirdPartIdAsync(useraccount, userThirdPartId);
        }

        public async Task<EcmUserDto> GetEcmUserInfoByAccountAsync(string account)
        {
            var result = await _userDataProvider.GetEcmUserByAccountAsync(account);
            // Checking for null before mapping keeps the not-found case as null for callers.
            // Otherwise they could receive a DTO filled with defaults.
            if (result == null)
            {
                return null;
            }

            return _mapsterMapper.Map<EcmUserDto>(result);
        }
        public async Task<EcmUserDto> GetEcmUserInfoByCodeAsync(string code)
        {
            var result = await _userDataProvider.GetEcmUserByCodeAsync(code);
            if (result == null)
            {
                return null;
            }

            return _mapsterMapper.Map<EcmUserDto>(result);
        }

        public async Task<EcmUserDto> GetEcmUserInfoByThirdPartIdAsync(string thirdPartId)
        {
            var result = await _userDataProvider.GetEcmUserByThirdPartIdAsync(thirdPartId);
            if (result == null)
            {
                return null;
            }

            return _mapsterMapper.Map<EcmUserDto>(result);
        }
        public async Task<EcmUserDto> GetEcmUserInfoByEmailAsync(string email)
        {
            var result = await _userDataProvider.GetEcmUserByEmailAsync(email);
            if (result == null)
            {
                return null;
            }

            return _mapsterMapper.Map<EcmUserDto>(result);
        }
        public async Task<EcmUserDto> GetEcmUserInfoByMobileAsync(string mobile)
        {
            var result = await _userDataProvider.GetEcmUserByMobileAsync(mobile);
            if (result == null)
            {
                return null;
            }

            return _mapsterMapper.Map<EcmUserDto>(result);
        }
        /// <summary>
        ///     获取内置账户数量
        /// </summary>
        /// <returns></returns>
        public async Task<long> GetTharUserCount()
        {
            return await _userDataProvider.GetTharUserCount();
        }

        /// <summary>
        /// Resolves a key that may be an account, a third-party ID or a user code, tried in that
        /// order and stopping at the first match. Only the account lookup lowercases the key. For
        /// example, key "AB12" searches accounts for "ab12", then third-party IDs and codes for
        /// "AB12", and returns null if all three miss. Email and mobile are not tried.
        /// </summary>
        public async Task<EcmUserDto> GetEcmUserInfoByKeyAsync(string key)
        { 
            var result = await GetEcmUserInfoByAccountAsync(key.ToLower());
            if (result == null)
            {
                result = await GetEcmUserInfoByThirdPartIdAsync(key);
            }
            if (result == null)
            {
                result = await GetEcmUserInfoByCodeAsync(key);
            }
            return result;
        }
        #endregion

        #region  获取用户信息
        /// <summary>
        ///     通过用户id获取用户相关信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<EcmUserDto> GetEcmUserInfoByIdentityIdAsync(int id)
        {
            // Same pattern as the other lookups: a null from the provider is returned as null, and
            // otherwise the entity is mapped.
            var query = await _userDataProvider.GetEcmUserInfoByIdentityIdAsync(id);
            if (query == null)
            {
                return null;
            }

            return _mapsterMapper.Map<EcmUserDto>(query);
        }
        #endregion

        #region IPage分页
        /// <summary>
        ///     获取ecm用户列表
        /// </summary>
        /// <returns></returns>
        public async Task<List<EcmUserDto>> GetEcmUserAutoPagesAsync()
        {
            var queryresult = await _userDataProvider.GetEcmUsersAutoPageAsync();
            // The provider result is mapped as a whole into a new list of EcmUserDto.
            return  _mapsterMapper.Map<List<EcmUserDto>>(queryresult);
        }
        #endregion

        #region 批量创建和存储
        /// <summary>
        ///     批量创建和存储
        /// </summary>
        /// <param name="ecmUsers">用户列表</param>
        /// <returns></returns>
        public async Task<bool> CreateEcmUsersAsync(List<EcmUserDto> ecmUsers)
        {
            // The DTO list is mapped to EcmUser entities first because the provider stores
            // entities. The returned bool is the provider's own result.
            return await _userDataProvider.CreateUsersAsync(_mapsterMapper.Map<List<EcmUser>>(ecmUsers));
        }

        #endregion
    }
}
