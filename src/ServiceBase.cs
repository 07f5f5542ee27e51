/*
 * Gives services a cache-or-compute helper over a LazyCache IAppCache, with the caching behavior
 * and absolute lifetime fixed at construction. The shorter constructors chain to defaults from
 * CachingConfiguration. Keys combine the concrete type's full name, the calling member's name and
 * an optional suffix, so two methods or two services using the same suffix never share an entry.
 * When caching is disabled, the factory runs on every call and nothing is stored.
 */
using LazyCache;
using Miravia.Application.HawkSearch;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Miravia.Application
{
    public class ServiceBase
    {
        private readonly IAppCache _cacheService;
        private readonly ServiceCachingBehavior _cachingBehavior;
        private readonly TimeSpan _duration;

        public ServiceBase(IAppCache cacheService) : this(CachingConfiguration.DefaultCachingBehavior, cacheService)
        {
        }

        public ServiceBase(ServiceCachingBehavior cachingBehavior, IAppCache cacheService) : 
            this(cachingBehavior, TimeSpan.FromSeconds(CachingConfiguration.DefaultCacheDuration), cacheService)
        {
        }

        public ServiceBase(ServiceCachingBehavior cachingBehavior, TimeSpan duration, IAppCache cacheService)
        {
            _cachingBehavior = cachingBehavior;
            _duration = duration;
            _cacheService = cacheService;
        }

        public T GetOrAdd<T>(Func<T> func, string keySuffix = "", [CallerMemberName]string callerName = null) where T : new()
        {
            if (_cachingBehavior == ServiceCachingBehavior.DisableCaching)
            {
                return func.Invoke();
            }

            // Example key:
            // "Miravia.Application.AttributeService__GetAttributeValuesByCode__code_abc".
            var key = GetType().FullName + "__" + callerName + "__" + keySuffix;
            // Expiry is absolute: an entry created with a 300-second duration expires five minutes
            // later, however often it is read.
            return _cacheService.GetOrAdd(key, func, DateTime.Now.Add(_duration));
        }

        /// <summary>
        /// The func runs only on a cache miss, so any arguments it uses must be folded into
        /// keySuffix; otherwise calls with different arguments would all get the first cached
        /// result.
        /// </summary>
        public async Task<T> GetOrAddAsync<T>(Func<Task<T>> func, string keySuffix = "", [CallerMemberName] string callerName = null) where T : new()
        {
            if (_cachingBehavior == ServiceCachingBehavior.DisableCaching)
            {
                return await func.Invoke();
            }

            var key = GetType().FullName + "__" + callerName + "__" + keySuffix;
            return await _cacheService.GetOrAddAsync(key, func, DateTime.Now.Add(_duration));
        }

        /// <summary>
        /// Needs the full composed key; with caching disabled nothing was cached, so this does
        /// nothing.
        /// </summary>
        public void Remove(string key)
        {
            if (_cachingBehavior == ServiceCachingBehavior.DisableCaching)
            {
                return;
            }

            _cacheService.Remove(key);
        }
    }
}
