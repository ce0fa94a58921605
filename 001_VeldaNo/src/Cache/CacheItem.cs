/*
 * Wraps a cached value with its creation time and lifetime; CacheDictionary.Get compares the age
 * against Expiration and evicts the item once that age is reached.
 */
using System;

namespace VeldaNo.Cache
{
    public class CacheItem<T>
    {
        internal DateTimeOffset Created { get; } = DateTimeOffset.Now;
        internal TimeSpan Expiration { get; }

        public T Value;
        public CacheItem(T value, TimeSpan expiration)
        {
            Value = value;
            Expiration = expiration;
        }
    }
}
