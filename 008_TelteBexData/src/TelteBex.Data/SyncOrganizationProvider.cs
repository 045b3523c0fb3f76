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
    }
}
