/*
 * Stores and looks up Wechatassociated links between an account and a WeChat name for a given link
 * type, with an in-memory cache in front of the data provider. Lookups by account use keys of the
 * form account, a pipe, then the type; lookups by WeChat name use the name, an underscore, then
 * the type. Reads check the cache first, fall back to the provider on a miss, and cache any
 * non-null result for one hour. Creating a link caches the record under two keys at once.
 */
using TelteBex.Data;
using TelteBex.Entity;
using Furion.DependencyInjection;
using MapsterMapper;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Threading.Tasks;
using System.Web;

namespace TelteBex.Core
{
    public class WechatassociatedService : ITransient, IPrivateDependency
    {
        private readonly WechatassociatedDataProvirder _WechatassociatedDataProvirder;
        private readonly IMapper _mapsterMapper;
        private readonly IMemoryCache _memoryCache;
        public WechatassociatedService(WechatassociatedDataProvirder WechatassociatedDataProvirder, IMapper mapsterMapper, IMemoryCache memoryCache)
        {
            _WechatassociatedDataProvirder = WechatassociatedDataProvirder;
            _mapsterMapper = mapsterMapper;
            _memoryCache = memoryCache;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="Wechatassociateds"></param>
        /// <returns></returns>
        public async Task<bool> CreateWechatassociatedAsync(Wechatassociated Wechatassociateds)
        {
            // The record is written to the provider first and then cached under both key shapes
            // with a one-hour absolute expiry, whatever the provider returned.
            var result = await _WechatassociatedDataProvirder.CreateWechatassociatedAsync(Wechatassociateds);
            _memoryCache.Set(Wechatassociateds.Account+"|"+ Wechatassociateds.Type, Wechatassociateds, System.DateTime.Now.AddHours(1));
            _memoryCache.Set(Wechatassociateds.WeChatName + "_" + Wechatassociateds.Type, Wechatassociateds, System.DateTime.Now.AddHours(1));
            return result;
        }

        /// <summary>
        /// 通过用户Account获取
        /// </summary>
        /// <param name="wechatassociated"></param>
        /// <returns></returns>
        public async Task<Wechatassociated> GetWechatassociatedsByUserIdAsync(string Account,WechatassociatedType wechatassociated)
        {
            // The type is cast to its number, so account "u01" with a type whose value is 1 gives
            // the key "u01|1".
            string cachekey = Account + "|"+(int)wechatassociated;
            var cacheresult = _memoryCache.Get<Wechatassociated>(cachekey);
            if (cacheresult != null)
            {
                return cacheresult;
            }
            var result = await _WechatassociatedDataProvirder.GetWechatassociatedsByUserIdAsync(Account, wechatassociated);
            // Null results are not cached, so a missing link is queried again on every call until
            // one exists.
            if (result != null)
            {
                _memoryCache.Set(cachekey, result, System.DateTime.Now.AddHours(1));
            }
            return result;
        }

        /// <summary>
        /// 通过用户WeChatName获取
        /// </summary>
        /// <param name="wechatassociated"></param>
        /// <returns></returns>
        public async Task<Wechatassociated> GetWechatassociatedsByWeChatNameAsync(string WeChatName, WechatassociatedType wechatassociated)
        {
            // Same scheme with an underscore separator: name "wx01" with type value 2 gives
            // "wx01_2". The different separators keep the two sets of keys apart.
            string cachekey = WeChatName + "_" + (int)wechatassociated;
            var cacheresult = _memoryCache.Get<Wechatassociated>(cachekey);
            if (cacheresult != null)
            {
                return cacheresult;
            }
            var result = await _WechatassociatedDataProvirder.GetWechatassociatedsByWeChatNameAsync(WeChatName, wechatassociated);
            if (result != null)
            {
                _memoryCache.Set(cachekey, result, System.DateTime.Now.AddHours(1));
            }
            return result;
        }
    }
}
