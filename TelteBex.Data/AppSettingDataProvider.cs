using System.Linq;
using System.Threading.Tasks;
using Furion.DependencyInjection;
using Microsoft.Extensions.Configuration;
using SqlSugar;
using TelteBex.Entity;

namespace TelteBex.Data
{
    /// <summary>
    /// 对接服务的设置表 docking_appsetting
    /// </summary>
    public class AppSettingDataProvider : DataProviderBase, ITransient
    {
        public AppSettingDataProvider(IConfiguration configuration) : base(configuration, "Docking")
        {
        }

        public async Task<AppStingsDto> GetAppStingsByKeyAsync(string key)
        {
            var rows = await Db.SqlQueryAsync<AppStingsDto>("select config_key as ConfigKey, config_json as ConfigJson from docking_appsetting where config_key = @key",
                new SugarParameter("@key", key));
            return rows.FirstOrDefault();
        }

        public async Task<bool> SaveAppStingsAsync(string key, string json)
        {
            return await Db.ExecuteCommandAsync(
                "insert into docking_appsetting (config_key, config_json, update_time) values (@key, @json, now()) " +
                "on duplicate key update config_json = @json, update_time = now()",
                new SugarParameter("@key", key), new SugarParameter("@json", json)) > 0;
        }
    }
}
