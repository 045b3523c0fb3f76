using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Furion.DependencyInjection;
using Microsoft.Extensions.Configuration;
using SqlSugar;
using TelteBex.Entity;

namespace TelteBex.Data
{
    /// <summary>
    /// ECM 组织同步配置 org_syncconfig 与中间表
    /// </summary>
    public class SyncOrganizationProvider : DataProviderBase, ITransient
    {
        public SyncOrganizationProvider(IConfiguration configuration) : base(configuration, "Ecm")
        {
        }

        public async Task<SyncConfig> GetSyncConfigByTitleAsync(string configTitle)
        {
            return (await Db.SqlQueryAsync<SyncConfig>("select * from org_syncconfig where config_title = @title",
                new SugarParameter("@title", configTitle))).FirstOrDefault();
        }

        public async Task<bool> InsertSyncConfigAsync(SyncConfig syncConfig)
        {
            return await Db.Insertable(syncConfig).ExecuteCommandAsync() > 0;
        }

        public Task<int> InsertSyncDepartmentAsync(List<SyncDepartmentModel> rows) => Db.Insertable(rows).ExecuteCommandAsync();

        public Task<int> InsertSyncPositionAsync(List<SyncPositionModel> rows) => Db.Insertable(rows).ExecuteCommandAsync();

        public Task<int> InsertSyncUserGroupAsync(List<SyncUserGroupModel> rows) => Db.Insertable(rows).ExecuteCommandAsync();

        public Task<int> InsertSyncUserAsync(List<SyncUserModel> rows) => Db.Insertable(rows).ExecuteCommandAsync();

        public Task<int> InsertSyncUserPositionAsync(List<SyncUserPositionModel> rows) => Db.Insertable(rows).ExecuteCommandAsync();

        /// <summary>
        /// 标记同步配置为开始：ECM 随后处理中间表
        /// </summary>
        public async Task<bool> StartOrgSyncAsync(string configTitle)
        {
            return await Db.ExecuteCommandAsync("update org_syncconfig set config_isstart = 1 where config_title = @title",
                new SugarParameter("@title", configTitle)) > 0;
        }
    }
}
