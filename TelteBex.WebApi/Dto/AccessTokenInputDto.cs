/*
 * Holds the credentials for a token request. Newtonsoft JsonProperty maps them to the keys appid
 * and appsecret, and Required makes validation reject a request that omits either one.
 */
using System.ComponentModel.DataAnnotations;

namespace TelteBex.WebApi.Dto
{
    public class AccessTokenInputDto
    {
        [Required]
        [Newtonsoft.Json.JsonProperty("appid")]
        public string AppId { get; set; }

        [Required]
        [Newtonsoft.Json.JsonProperty("appsecret")]
        public string AppSecret { get; set; }
    }
}
