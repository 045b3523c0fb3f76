using TelteBex.Data;
using TelteBex.Entity;
using Furion.DependencyInjection;
using SqlSugar;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelteBex.Core
{
    public class PositionService : ITransient, IPrivateDependency
    {
        private readonly PositionDataProvider _positionDataProvider;

        public PositionService(PositionDataProvider positionDataProvider)
        {
            _positionDataProvider = positionDataProvider;
        }

        public async Task<EcmPositionDto> GetPositionByCodeAsync(string code)
        {
            return (await _positionDataProvider.GetPositionsAsync("p.code = @code", new SugarParameter("@code", code))).FirstOrDefault();
        }

        public async Task<EcmPositionDto> GetPositionByIdAsync(string id)
        {
            return (await _positionDataProvider.GetPositionsAsync("p.id = @id", new SugarParameter("@id", id))).FirstOrDefault();
        }

        /// <summary>
        ///     获取部门的主职位（部门本身对应的职位）
        /// </summary>
        /// <param name="deptId"></param>
        /// <returns></returns>
        public async Task<EcmPositionDto> GetPositionByDeptIdAsync(string deptId)
        {
            return (await _positionDataProvider.GetPositionsAsync("p.id = (select master_position_id from org_department where id = @deptId)",
                new SugarParameter("@deptId", deptId))).FirstOrDefault();
        }

        /// <summary>
        ///     获取ecm职位列表
        /// </summary>
        /// <returns></returns>
        public async Task<List<EcmPositionDto>> GetPositionsAutoPagesAsync()
        {
            return await _positionDataProvider.GetPositionsAsync();
        }
    }
}
