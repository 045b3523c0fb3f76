// Stand-in for Furion (not served here): App.GetService over the running host.
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace Furion
{
    /// <summary>
    /// 全局应用：从运行中的主机解析服务
    /// </summary>
    public static class App
    {
        /// <summary>
        /// 根服务提供器，由 UseFurion 设置
        /// </summary>
        public static IServiceProvider RootServices { get; set; }

        public static T GetService<T>(IServiceProvider serviceProvider = default) where T : class
        {
            var provider = serviceProvider
                ?? RootServices?.GetService<IHttpContextAccessor>()?.HttpContext?.RequestServices
                ?? RootServices;
            return provider?.GetService<T>();
        }
    }
}
