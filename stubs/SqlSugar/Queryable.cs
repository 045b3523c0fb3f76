// Stand-in for SqlSugar (not served here): paged SQL queries and inserts.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SqlSugar
{
    public interface ISugarQueryable<T>
    {
        Task<List<T>> ToPageListAsync(int pageIndex, int pageSize);
    }

    public interface IInsertable<T>
    {
        int ExecuteCommand();

        Task<int> ExecuteCommandAsync();
    }

    internal class SugarQueryable<T> : ISugarQueryable<T> where T : class, new()
    {
        private readonly SqlSugarClient _client;
        private readonly string _sql;

        public SugarQueryable(SqlSugarClient client, string sql)
        {
            _client = client;
            _sql = sql;
        }

        /// <summary>
        /// 第 pageIndex 页（从 1 开始），每页 pageSize 行
        /// </summary>
        public Task<List<T>> ToPageListAsync(int pageIndex, int pageSize)
        {
            var offset = (pageIndex < 1 ? 0 : pageIndex - 1) * pageSize;
            return _client.SqlQueryAsync<T>($"select * from ({_sql}) sugar_page limit {offset},{pageSize}");
        }
    }

    /// <summary>
    /// 按表的实际列插入：属性对应到列，自增列留给数据库
    /// </summary>
    internal class SugarInsertable<T> : IInsertable<T> where T : class, new()
    {
        private readonly SqlSugarClient _client;
        private readonly List<T> _entities;

        public SugarInsertable(SqlSugarClient client, List<T> entities)
        {
            _client = client;
            _entities = entities;
        }

        public int ExecuteCommand() => ExecuteCommandAsync().GetAwaiter().GetResult();

        public async Task<int> ExecuteCommandAsync()
        {
            if (_entities.Count == 0)
            {
                return 0;
            }

            var table = EntityMap.TableOf(typeof(T));
            var columns = await _client.SqlQueryAsync<TableColumn>($"show columns from `{table}`");
            var mapped = columns.Where(c => c.Extra?.Contains("auto_increment") != true)
                .Select(c => (Column: c.Field, Property: EntityMap.Property(typeof(T), c.Field)))
                .Where(c => c.Property != null).ToList();
            var count = 0;
            foreach (var entity in _entities)
            {
                var sql = $"insert into `{table}` ({string.Join(",", mapped.Select(c => $"`{c.Column}`"))}) values ({string.Join(",", mapped.Select((c, i) => $"@p{i}"))})";
                count += await _client.ExecuteCommandAsync(sql, mapped.Select((c, i) => new SugarParameter($"@p{i}", c.Property.GetValue(entity))).ToArray());
            }

            return count;
        }

        private class TableColumn
        {
            public string Field { get; set; }

            public string Extra { get; set; }
        }
    }
}
