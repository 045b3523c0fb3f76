/*
 * Values for a client-credentials token request, with defaults for grant type, id and secret.
 */
namespace TelteBex.Core.CustomThird.Models
{
    /// <summary>
    /// 请求token模型
    /// </summary>
    public class RequestTokenDto
    {
        public string GrantType { get; set; } = "client_credentials";

        public string ClientSecret { get; set; } = "YOUR_CLIENT_SECRET";

        public string ClientId { get; set; } = "YOUR_CLIENT_ID";
    }
}
