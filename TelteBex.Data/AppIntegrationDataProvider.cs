using System.Linq;
using System.Threading.Tasks;
using Furion.DependencyInjection;
using Microsoft.Extensions.Configuration;
using SqlSugar;

namespace TelteBex.Data
{
    /// <summary>
    /// ECM 的应用集成凭证 org_appinteg
    /// </summary>
    public class AppIntegrationDataProvider : DataProviderBase, ITransient
    {
        public AppIntegrationDataProvider(IConfiguration configuration) : base(configuration, "Ecm")
        {
        }

        /// <summary>
        /// 账号的集成凭证，没有时为空串
        /// </summary>
        public async Task<string> GetAppInterationTokenByAccountAsync(string account)
        {
            var tokens = await Db.SqlQueryAsync<string>("select token from org_appinteg where account = @account order by identity_id desc limit 1",
                new SugarParameter("@account", account));
            return tokens.FirstOrDefault() ?? string.Empty;
        }
    }
}
