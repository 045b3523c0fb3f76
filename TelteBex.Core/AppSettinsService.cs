using TelteBex.Data;
using TelteBex.Entity;
using Furion.DependencyInjection;
using Microsoft.Extensions.Caching.Memory;
using System.Threading.Tasks;

namespace TelteBex.Core
{
    public class AppSettinsService : ITransient, IPrivateDependency
    {
        private readonly AppSettingDataProvider _appSettingDataProvider;
        private readonly IMemoryCache _memoryCache;

        public AppSettinsService(AppSettingDataProvider appSettingDataProvider, IMemoryCache memoryCache)
        {
            _appSettingDataProvider = appSettingDataProvider;
            _memoryCache = memoryCache;
        }

        private static string CacheKey(string key) => "AppSetting_" + key;

        /// <summary>
        ///     按键获取设置（缓存），没有时为 null
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public async Task<AppStingsDto> GetAppStingsByKeyAsync(string key)
        {
            if (_memoryCache.TryGetValue(CacheKey(key), out AppStingsDto cached))
            {
                return cached;
            }

            var result = await _appSettingDataProvider.GetAppStingsByKeyAsync(key);
            if (result != null)
            {
                _memoryCache.Set(CacheKey(key), result);
            }

            return result;
        }

        /// <summary>
        ///     保存设置并清除缓存
        /// </summary>
        /// <param name="key"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        public async Task<bool> SaveSttingAsync(string key, string json)
        {
            var result = await _appSettingDataProvider.SaveAppStingsAsync(key, json);
            await RemoveCacheByKeyAsync(key);
            return result;
        }

        /// <summary>
        ///     清除设置的缓存
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public Task RemoveCacheByKeyAsync(string key)
        {
            _memoryCache.Remove(CacheKey(key));
            return Task.CompletedTask;
        }
    }
}
