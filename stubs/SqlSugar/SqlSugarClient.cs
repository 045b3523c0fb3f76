// Stand-in for SqlSugar (not served here): a small client over MySqlConnector with the calls the docking makes.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MySqlConnector;

namespace SqlSugar
{
    /// <summary>
    /// 数据库类型（数值与 SqlSugar 相同；只有 MySql 能连接）
    /// </summary>
    public enum DbType
    {
        MySql = 0,
        SqlServer = 1,
        Sqlite = 2,
        Oracle = 3,
        PostgreSQL = 4,
        Dm = 5
    }

    public class AopEvents
    {
        public Action<string, SugarParameter[]> OnLogExecuted { get; set; }
    }

    public class ConnectionConfig
    {
        public string ConnectionString { get; set; }

        public DbType DbType { get; set; }

        public object ConfigId { get; set; }

        public bool IsAutoCloseConnection { get; set; }

        public AopEvents AopEvents { get; set; }
    }

    /// <summary>
    /// 每次调用打开并关闭一个连接
    /// </summary>
    public class SqlSugarClient
    {
        private readonly ConnectionConfig _config;

        public SqlSugarClient(ConnectionConfig config)
        {
            _config = config;
        }

        public SqlSugarClient GetConnection(object configId)
        {
            if (!Equals(configId?.ToString(), _config.ConfigId?.ToString()))
            {
                throw new SqlSugarException($"未找到连接配置：{configId}");
            }

            return this;
        }

        public ISugarQueryable<T> SqlQueryable<T>(string sql) where T : class, new()
        {
            return new SugarQueryable<T>(this, sql);
        }

        public IInsertable<T> Insertable<T>(T entity) where T : class, new()
        {
            return new SugarInsertable<T>(this, new List<T> { entity });
        }

        public IInsertable<T> Insertable<T>(List<T> entities) where T : class, new()
        {
            return new SugarInsertable<T>(this, entities);
        }

        public async Task<List<T>> SqlQueryAsync<T>(string sql, params SugarParameter[] parameters)
        {
            return await RunAsync(sql, parameters, CommandType.Text, ReadAsync<T>);
        }

        public async Task<int> ExecuteCommandAsync(string sql, params SugarParameter[] parameters)
        {
            return await RunAsync(sql, parameters, CommandType.Text, command => command.ExecuteNonQueryAsync());
        }

        /// <summary>
        /// 执行存储过程，结果映射为 T，输出参数回写到 SugarParameter.Value
        /// </summary>
        public async Task<List<T>> StoredProcedureQueryAsync<T>(string procedure, params SugarParameter[] parameters)
        {
            return await RunAsync(procedure, parameters, CommandType.StoredProcedure, ReadAsync<T>);
        }

        internal async Task<TResult> RunAsync<TResult>(string sql, SugarParameter[] parameters, CommandType commandType, Func<MySqlCommand, Task<TResult>> run)
        {
            if (_config.DbType != DbType.MySql)
            {
                throw new SqlSugarException($"不支持的数据库类型：{_config.DbType}");
            }

            parameters ??= Array.Empty<SugarParameter>();
            try
            {
                await using var connection = new MySqlConnection(_config.ConnectionString);
                await connection.OpenAsync();
                await using var command = new MySqlCommand(sql, connection) { CommandType = commandType };
                var sent = parameters.Select(p => new MySqlParameter(p.ParameterName, p.Value ?? DBNull.Value)
                {
                    Direction = p.IsOutput ? ParameterDirection.Output : ParameterDirection.Input
                }).ToList();
                command.Parameters.AddRange(sent.ToArray());
                var result = await run(command);
                for (var i = 0; i < parameters.Length; i++)
                {
                    if (parameters[i].IsOutput)
                    {
                        parameters[i].Value = sent[i].Value;
                    }
                }

                _config.AopEvents?.OnLogExecuted?.Invoke(sql, parameters);
                return result;
            }
            catch (MySqlException ex)
            {
                throw new SqlSugarException(ex.Message, ex);
            }
        }

        private static async Task<List<T>> ReadAsync<T>(MySqlCommand command)
        {
            var list = new List<T>();
            await using var reader = await command.ExecuteReaderAsync();
            var scalar = typeof(T).IsValueType || typeof(T) == typeof(string);
            var columns = Enumerable.Range(0, reader.FieldCount).Select(i => EntityMap.Property(typeof(T), reader.GetName(i))).ToArray();
            while (await reader.ReadAsync())
            {
                if (scalar)
                {
                    list.Add((T)EntityMap.Convert(reader.GetValue(0), typeof(T)));
                    continue;
                }

                var item = Activator.CreateInstance<T>();
                for (var i = 0; i < columns.Length; i++)
                {
                    columns[i]?.SetValue(item, EntityMap.Convert(reader.GetValue(i), columns[i].PropertyType));
                }

                list.Add(item);
            }

            return list;
        }
    }

    /// <summary>
    /// 列与属性的对应：SugarColumn.ColumnName，否则去掉下划线、不分大小写比较
    /// </summary>
    internal static class EntityMap
    {
        public static string Normalize(string name) => name.Replace("_", string.Empty).ToLowerInvariant();

        public static string ColumnOf(PropertyInfo property) => property.GetCustomAttribute<SugarColumn>()?.ColumnName ?? property.Name;

        public static PropertyInfo Property(Type type, string column)
        {
            return type.GetProperties().Where(p => p.CanWrite)
                .FirstOrDefault(p => Normalize(ColumnOf(p)) == Normalize(column));
        }

        public static string TableOf(Type type) => type.GetCustomAttribute<SugarTable>()?.TableName ?? type.Name;

        public static object Convert(object value, Type type)
        {
            if (value == null || value is DBNull)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }

            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
            {
                return value;
            }

            if (target.IsEnum)
            {
                return Enum.ToObject(target, System.Convert.ToInt32(value));
            }

            if (target == typeof(Guid))
            {
                return Guid.Parse(value.ToString());
            }

            return System.Convert.ChangeType(value, target);
        }
    }
}
