namespace TelteBex.Api.DockingHttpClient.Model
{
    /// <summary>
    /// 企业微信 gettoken 的结果
    /// </summary>
    public class WeChatAccessToken
    {
        public int errcode { get; set; }

        public string errmsg { get; set; }

        public string access_token { get; set; }
    }
}
