/*
 * Describes a token response, with Newtonsoft JsonProperty giving each property a snake_case key.
 * TokenType and Scope start with fixed defaults. ExpiresTime is an int that stays 0 unless
 * assigned.
 */
namespace TelteBex.WebApi.Dto
{
    public class AccessTokenOutput
    {
        [Newtonsoft.Json.JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [Newtonsoft.Json.JsonProperty("expires_time")]
        public int ExpiresTime { get; set; }

        [Newtonsoft.Json.JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [Newtonsoft.Json.JsonProperty("token_type")]
        public string TokenType { get; set; } = "Bearer";

        [Newtonsoft.Json.JsonProperty("scope")]
        public string Scope { get; set; } = "org";
    }
}
