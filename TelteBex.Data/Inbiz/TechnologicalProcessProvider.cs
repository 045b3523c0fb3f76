using System.Collections.Generic;
using System.Threading.Tasks;
using Furion.DependencyInjection;
using Microsoft.Extensions.Configuration;
using SqlSugar;

namespace TelteBex.Data.Inbiz
{
    /// <summary>
    /// 流程（eform）数据库（连接名 Process）
    /// </summary>
    public class TechnologicalProcessProvider : DataProviderBase, ITransient
    {
        public TechnologicalProcessProvider(IConfiguration configuration) : base(configuration, "Process")
        {
        }

        public async Task<int> SqlExecuteCommandAsync(string sql, params SugarParameter[] parameters)
        {
            return await Db.ExecuteCommandAsync(sql, parameters);
        }

        public async Task<List<T>> SqlQueryListAsync<T>(string sql, params SugarParameter[] parameters)
        {
            return await Db.SqlQueryAsync<T>(sql, parameters);
        }

        /// <summary>
        /// 执行存储过程；输出参数的值写回到 parameters
        /// </summary>
        public async Task<List<T>> UseStoredProcedure<T>(string procedure, List<SugarParameter> parameters)
        {
            return await Db.StoredProcedureQueryAsync<T>(procedure, parameters.ToArray());
        }
    }
}
