/*
 * Tests CacheHelper against the ASP.NET cache, which every test shares. It checks storing with no
 * expiration, absolute expiration and sliding expiration, then clearing. It also checks the TryGet
 * tuple, which gives the key on a miss and the value on a hit.
 */
using System;
using System.Web.Caching;
using Xunit;

namespace Valravia.PELNELIX.MVCExtensions.Tests
{
    public class CacheHelperTests
    {
        [Fact]
        public void Cache_stores_under_every_expiration_and_clears()
        {
            CacheHelper.SetCache("plain", 1);
            CacheHelper.SetCacheWithAbsoluteExpiration("absolute", 2);
            CacheHelper.SetCache("sliding", 3, Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(5));
            Assert.Equal(new object[] { 1, 2, 3 }, new[] { CacheHelper.GetCache("plain"), CacheHelper.GetCache("absolute"), CacheHelper.GetCache("sliding") });

            CacheHelper.ClearCache();
            Assert.Equal(new object[] { null, null, null }, new[] { CacheHelper.GetCache("plain"), CacheHelper.GetCache("absolute"), CacheHelper.GetCache("sliding") });
        }

        [Fact]
        public void TryGet_misses_with_the_key_then_hits_with_the_value()
        {
            var miss = CacheHelper.TryGet<string>(typeof(CacheHelperTests), "x", 1);
            // The key is the type's full name with dots turned to underscores, then "_", then each
            // parameter followed by "_".
            Assert.Equal("Valravia_PELNELIX_MVCExtensions_Tests_CacheHelperTests_x_1_", miss.Item1);
            Assert.Null(miss.Item2);

            CacheHelper.SetCache(miss.Item1, "value");
            var hit = CacheHelper.TryGet<string>(typeof(CacheHelperTests), "x", 1);
            // On a hit Item1 is null. HomeController.Index uses that to choose the cached answer.
            Assert.Null(hit.Item1);
            Assert.Equal("value", hit.Item2);
        }

        [Fact]
        public void GetKey_keeps_a_null_parameter_apart_from_its_name()
        {
            string key = CacheHelper.GetKey(typeof(CacheHelperTests), null, 1);
            // A null parameter must not give the same key as the text "Null1".
            Assert.NotEqual(CacheHelper.GetKey(typeof(CacheHelperTests), "Null1"), key);

            CacheHelper.SetCache(key, "for (null, 1)");
            // So after storing under (null, 1), "Null1" still misses.
            Assert.NotNull(CacheHelper.TryGet<string>(typeof(CacheHelperTests), "Null1").Item1);
        }
    }
}
