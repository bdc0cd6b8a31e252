using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Caching;

namespace Valravia.PELNELIX.MVCExtensions
{
    /// <summary>
    /// Cache Helper
    /// </summary>
    public class CacheHelper
    {

        /// <summary>
        /// Get Cached Data
        /// </summary>
        /// <param name="CacheKey">Cached Data Key</param>
        /// <returns></returns>
        public static object GetCache(string CacheKey)
        {
            Cache objCache = HttpRuntime.Cache;
            // This returns null when the key is missing or expired.
            return objCache[CacheKey];
        }



        /// <summary>
        ///  Insert Cached Data
        /// </summary>
        /// <param name="CacheKey">Cached Data Key</param>
        /// <param name="objObject">Cached Data Value</param>
        public static void SetCache(string CacheKey, object objObject)
        {
            Cache objCache = HttpRuntime.Cache;
            // Insert overwrites an existing key. No expiration is set, so only memory pressure or
            // removal evicts the item.
            objCache.Insert(CacheKey, objObject);
        }

        /// <summary>
        /// Insert Cached Data that expires 14 hours from now
        /// </summary>
        /// <param name="CacheKey">Cached Data Key</param>
        /// <param name="objObject">Cached Data Value</param>
        public static void SetCacheWithAbsoluteExpiration(string CacheKey, object objObject)
        {
            Cache objCache = HttpRuntime.Cache;
            // The expiration uses local time via DateTime.Now.
            objCache.Insert(CacheKey, objObject, null, DateTime.Now.AddHours(14), Cache.NoSlidingExpiration);
        }

        /// <summary>
        /// Insert Cached Data And Set Expiration Time
        /// </summary>
        /// <param name="CacheKey">Cached Data Key</param>
        /// <param name="objObject">Cached Data Value</param>
        /// <param name="absoluteExpiration">Absolute Expiration Time</param>
        /// <param name="slidingExpiration">Sliding Expiration Time</param>
        public static void SetCache(string CacheKey, object objObject, DateTime absoluteExpiration, TimeSpan slidingExpiration)
        {
            Cache objCache = HttpRuntime.Cache;
            objCache.Insert(CacheKey, objObject, null, absoluteExpiration, slidingExpiration);
        }

        /// <summary>
        /// Build a cache key from a type and parameters
        /// </summary>
        /// <param name="t">Type</param>
        /// <param name="listParams">Parameters</param>
        /// <returns></returns>
        public static string GetKey(Type t, params object[] listParams)
        {
            // For example, type A.B with parameters 1 and "x" gives "A_B_1_x_". A null parameter
            // adds "Null_".
            string key = t.FullName.Replace(".", "_") + "_";
            for (int i = 0; i < listParams.Length; i++)
            {
                key += listParams[i] == null ? "Null_" : string.Concat(listParams[i], "_");
            }
            return key;
        }

        /// <summary>
        /// Try to get Cached Data.
        /// Item1 is null when the data is found, otherwise it holds the key to cache the data with
        /// </summary>
        /// <typeparam name="T">Cached Data Type</typeparam>
        /// <param name="t">Type</param>
        /// <param name="listParams">Parameters</param>
        /// <returns></returns>
        public static Tuple<string, T> TryGet<T>(Type t, params object[] listParams)
        {
            string key = GetKey(t, listParams);
            object cached = GetCache(key);
            if (cached != null)
            {
                // A stored null cannot be told apart from a miss. The cast throws if the cached
                // type differs from T.
                return new Tuple<string, T>(null, (T)cached);
            }
            return new Tuple<string, T>(key, default(T));
        }



        /// <summary>
        ///  Clear All Caches
        /// </summary>
        public static void ClearCache()
        {
            var objCache = HttpRuntime.Cache;
            List<object> cacheKeys = new List<object>();

            // Keys are collected first because removing entries while enumerating the cache is not
            // allowed.
            var cacheEnum = objCache.GetEnumerator();
            while (cacheEnum.MoveNext())
            {
                cacheKeys.Add(cacheEnum.Key);
            }

            foreach (string cacheKey in cacheKeys)
            {
                objCache.Remove(cacheKey);
            }
        }
    }
}
