using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json;

namespace TelteBex.Api.DockingHttpClient
{
    /// <summary>
    /// 基于 HttpClient 的实现（由启动程序注册）
    /// </summary>
    public class DockingHttpClient : IDockingHttpClient
    {
        private readonly IHttpClientFactory _httpClientFactory;

        public DockingHttpClient(IHttpClientFactory httpClientFactory)
        {
            _httpClientFactory = httpClientFactory;
        }

        private async Task<string> SendAsync(HttpMethod method, string url, HttpContent content, Dictionary<string, string> headers)
        {
            using var request = new HttpRequestMessage(method, url) { Content = content };
            foreach (var header in headers ?? new Dictionary<string, string>())
            {
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            using var response = await _httpClientFactory.CreateClient(nameof(DockingHttpClient)).SendAsync(request);
            var body = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpRequestException($"{(int)response.StatusCode} {url}: {body}", null, response.StatusCode);
            }

            return body;
        }

        public async Task<object> GetAsync(string url, Dictionary<string, string> query = null, Dictionary<string, string> headers = null)
        {
            return await SendAsync(HttpMethod.Get, query == null ? url : QueryHelpers.AddQueryString(url, query), null, headers);
        }

        public async Task<object> PostAsync(string url, HttpContent content, Dictionary<string, string> headers = null)
        {
            return await SendAsync(HttpMethod.Post, url, content, headers);
        }

        public async Task<T> GetEntityAsync<T>(string url, Dictionary<string, string> query = null, Dictionary<string, string> headers = null)
        {
            return JsonConvert.DeserializeObject<T>((string)await GetAsync(url, query, headers));
        }

        public async Task<T> PostEntityAsync<T>(string url, HttpContent content, Dictionary<string, string> headers = null)
        {
            return JsonConvert.DeserializeObject<T>((string)await PostAsync(url, content, headers));
        }

        public async Task<T> PostEntityAsync<T>(string url, Dictionary<string, string> data)
        {
            return await PostEntityAsync<T>(url, new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json"));
        }

        public async Task<T> PostEntityToFormAsync<T>(string url, Dictionary<string, string> form)
        {
            return await PostEntityAsync<T>(url, new FormUrlEncodedContent(form));
        }
    }
}
