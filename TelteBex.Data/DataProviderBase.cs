using Microsoft.Extensions.Configuration;
using SqlSugar;

namespace TelteBex.Data
{
    /// <summary>
    /// 数据提供者基类：按连接名（appsettings 的 ConnectionStrings）连接 MySQL
    /// </summary>
    public abstract class DataProviderBase
    {
        protected DataProviderBase(IConfiguration configuration, string connectionName)
        {
            Db = new SqlSugarClient(new ConnectionConfig
            {
                ConnectionString = configuration.GetConnectionString(connectionName),
                DbType = DbType.MySql,
                ConfigId = connectionName,
                IsAutoCloseConnection = true
            });
        }

        protected SqlSugarClient Db { get; }
    }
}
