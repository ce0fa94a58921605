/*
 * A stored entry with a lifetime of zero is already gone at Get, while a five-minute entry is
 * still returned.
 */
using System;
using VeldaNo.Cache;
using Xunit;

namespace VeldaNo.Tests
{
    public class CacheDictionaryTests
    {
        [Fact]
        public void AnEntryIsGoneOnceItsLifetimeHasPassed()
        {
            CacheDictionary<string, string>.Store("expired", "value", TimeSpan.Zero);
            CacheDictionary<string, string>.Store("fresh", "value", TimeSpan.FromMinutes(5));

            Assert.Null(CacheDictionary<string, string>.Get("expired"));
            Assert.Equal("value", CacheDictionary<string, string>.Get("fresh"));
        }
    }
}
