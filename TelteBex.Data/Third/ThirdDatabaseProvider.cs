using System.Collections.Generic;
using System.Threading.Tasks;
using Furion.DependencyInjection;
using Microsoft.Extensions.Configuration;
using SqlSugar;
using TelteBex.Data.ThirdEntity;

namespace TelteBex.Data.Third
{
    /// <summary>
    /// 第三方数据库（连接名 Third）
    /// </summary>
    public class ThirdDatabaseProvider : DataProviderBase, ITransient
    {
        public ThirdDatabaseProvider(IConfiguration configuration) : base(configuration, "Third")
        {
        }

        public SqlSugarClient DBContext()
        {
            return Db;
        }

        public async Task<List<T>> SqlQueryListAsync<T>(string sql, SugarParameter[] parameters = null)
        {
            return await Db.SqlQueryAsync<T>(sql, parameters);
        }

        /// <summary>
        /// 第三方用户表（t_km_user_info 的行）
        /// </summary>
        public async Task<List<ThirdUser>> SqlQueryUserListPageAsync(string sql)
        {
            return await Db.SqlQueryAsync<ThirdUser>(sql);
        }

        public async Task<int> SqlExecuteCommandAsync(string sql, params SugarParameter[] parameters)
        {
            return await Db.ExecuteCommandAsync(sql, parameters);
        }

        public async Task<int> InsertRangeAsync<T>(List<T> entities) where T : class, new()
        {
            return await Db.Insertable(entities).ExecuteCommandAsync();
        }
    }
}
