using TelteBex.Api.DockingHttpClient;
using Furion.DependencyInjection;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace TelteBex.Core
{
    /// <summary>
    /// ECM 的登录与令牌
    /// </summary>
    public class AuthenticationService : ITransient, IPrivateDependency
    {
        private readonly IDockingHttpClient _dockingHttpClient;

        public AuthenticationService(IDockingHttpClient dockingHttpClient)
        {
            _dockingHttpClient = dockingHttpClient;
        }

        /// <summary>
        ///     ECM 地址：传入的地址，否则环境变量 DatabaseServerName 指向的主机，否则 http://nginx/
        /// </summary>
        /// <param name="ecmUrl"></param>
        /// <returns></returns>
        public static string EcmBaseUrl(string ecmUrl)
        {
            if (!string.IsNullOrWhiteSpace(ecmUrl))
            {
                return ecmUrl.TrimEnd('/');
            }

            var server = Environment.GetEnvironmentVariable("DatabaseServerName");
            return string.IsNullOrWhiteSpace(server) ? "http://nginx" : "http://" + server;
        }

        /// <summary>
        ///     检测token是否有效
        /// </summary>
        public async Task<bool> CheckUserTokenValidity(string token, string checkToken, string ecmUrl)
        {
            try
            {
                var result = await _dockingHttpClient.GetEntityAsync<ReturnValueResult<bool>>(EcmBaseUrl(ecmUrl) + "/api/services/Org/CheckUserTokenValidity",
                    new Dictionary<string, string> { { "token", token }, { "checkToken", checkToken ?? "" } });
                return result?.result == 0 && result.data;
            }
            catch (HttpRequestException)
            {
                return false;
            }
        }

        /// <summary>
        ///     集成登录：用账号和集成密钥换 ECM 的 token
        /// </summary>
        /// <returns>(结果码，token，消息)，结果码 0 为成功</returns>
        public async Task<(int, string, string)> UserLoginIntegrationByUserLoginNameAsync(string account, string ip, string integrationKey, string ecmUrl)
        {
            var content = new StringContent(JsonConvert.SerializeObject(new
            {
                LoginName = account,
                IPAddress = ip,
                IntegrationKey = integrationKey
            }), Encoding.UTF8, "application/json");
            var result = await _dockingHttpClient.PostEntityAsync<ReturnValueResult<string>>(EcmBaseUrl(ecmUrl) + "/api/services/Org/UserLoginIntegrationByUserLoginName", content);
            return (result.result, result.data, result.message);
        }
    }
}
