/*
 * Reads security levels through the data provider and maps each result into a list of
 * DmsSecuritylevelDto with Mapster, without caching or changing anything.
 */
using TelteBex.Data;
using TelteBex.Entity.EcmDto;
using Furion.DependencyInjection;
using Mapster;
using MapsterMapper;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelteBex.Core
{
    /// <summary>
    /// Registered as transient through Furion's ITransient marker, so each resolution gets a new
    /// instance holding its own injected provider and mapper.
    /// </summary>
    public class SecuritylevelService : ITransient, IPrivateDependency
    {
        private readonly SecuritylevelProvider _securitylevelDataProvider;
        private readonly IMapper _mapsterMapper;

        public SecuritylevelService(SecuritylevelProvider securitylevelDataProvider, IMapper mapsterMapper)
        {
            _securitylevelDataProvider = securitylevelDataProvider;
            _mapsterMapper = mapsterMapper;
        }
        /// <summary>
        ///     获取ecm密级列表
        /// </summary>
        /// <returns></returns>
        public async Task<List<DmsSecuritylevelDto>> GetEcmSecurityLevelAutoPageAsync()
        {
            var queryresult = await _securitylevelDataProvider.GetEcmSecurityLevelAutoPageAsync();
            // The provider result is mapped in one call into a new list of DTOs, so callers
            // receive DTOs and never the provider's entities.
            return _mapsterMapper.Map<List<DmsSecuritylevelDto>>(queryresult);
        }

        /// <summary>
        ///     获取ecm全部密级列表
        /// </summary>
        /// <returns></returns>
        public async Task<List<DmsSecuritylevelDto>> GetEcmAllSecurityLevelAutoPageAsync()
        {
            var queryresult = await _securitylevelDataProvider.GetEcmAllSecurityLevelAutoPageAsync();
            return _mapsterMapper.Map<List<DmsSecuritylevelDto>>(queryresult);
        }

        /// <summary>
        ///     获取ecm密级列表按状态获取
        /// </summary>
        /// <returns></returns>
        public async Task<List<DmsSecuritylevelDto>> GetEcmSecurityLevelAutoPageAsyncByType(int type)
        {
            // Type 2 means all levels. It reuses GetEcmAllSecurityLevelAutoPageAsync instead of
            // the status query, so type 2 returns the same list as the all-levels method while
            // type 1 goes to the filtered query.
            if (type == 2)
            {
                return await GetEcmAllSecurityLevelAutoPageAsync();
            }

            // Any other value, including 0 or a negative number, is passed unchanged to the
            // provider's status query.
            var queryresult = await _securitylevelDataProvider.GetEcmSecurityLevelAutoPageAsyncByType(type);
            return _mapsterMapper.Map<List<DmsSecuritylevelDto>>(queryresult);
        }
    }
}
