using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace TelteBex.Api.DockingHttpClient
{
    /// <summary>
    /// 对接用的 HTTP 客户端：GetAsync/PostAsync 返回响应正文字符串，*EntityAsync 把正文按 JSON 转成 T
    /// </summary>
    public interface IDockingHttpClient
    {
        Task<object> GetAsync(string url, Dictionary<string, string> query = null, Dictionary<string, string> headers = null);

        Task<object> PostAsync(string url, HttpContent content, Dictionary<string, string> headers = null);

        Task<T> GetEntityAsync<T>(string url, Dictionary<string, string> query = null, Dictionary<string, string> headers = null);

        Task<T> PostEntityAsync<T>(string url, HttpContent content, Dictionary<string, string> headers = null);

        /// <summary>
        /// 以 JSON 正文提交
        /// </summary>
        Task<T> PostEntityAsync<T>(string url, Dictionary<string, string> data);

        /// <summary>
        /// 以表单提交
        /// </summary>
        Task<T> PostEntityToFormAsync<T>(string url, Dictionary<string, string> form);
    }
}
