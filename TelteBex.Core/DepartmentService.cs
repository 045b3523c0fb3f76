using TelteBex.Data;
using TelteBex.Entity;
using Furion.DependencyInjection;
using SqlSugar;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelteBex.Core
{
    public class DepartmentService : ITransient, IPrivateDependency
    {
        private readonly DepartmentDataProvider _departmentDataProvider;

        public DepartmentService(DepartmentDataProvider departmentDataProvider)
        {
            _departmentDataProvider = departmentDataProvider;
        }

        /// <summary>
        ///     获取顶级部门（没有上级的部门）
        /// </summary>
        /// <returns></returns>
        public async Task<EcmDepartmentDto> GetTopDepartmentAsync()
        {
            return (await _departmentDataProvider.GetDepartmentsAsync("(parent_id is null or parent_id = '')")).FirstOrDefault();
        }

        public async Task<EcmDepartmentDto> GetDepartmentByCodeAsync(string code)
        {
            return (await _departmentDataProvider.GetDepartmentsAsync("code = @code", new SugarParameter("@code", code))).FirstOrDefault();
        }

        public async Task<EcmDepartmentDto> GetDepartmentByIdAsync(string id)
        {
            return (await _departmentDataProvider.GetDepartmentsAsync("id = @id", new SugarParameter("@id", id))).FirstOrDefault();
        }

        /// <summary>
        ///     获取ecm部门列表
        /// </summary>
        /// <returns></returns>
        public async Task<List<EcmDepartmentDto>> GetDepartmentAutoPagesAsync()
        {
            return await _departmentDataProvider.GetDepartmentsAsync();
        }
    }
}
