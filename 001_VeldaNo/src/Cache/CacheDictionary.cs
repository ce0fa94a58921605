using System;
using System.Collections.Generic;

namespace VeldaNo.Cache
{
    /// <summary>
    /// One static dictionary exists per closed type pair, so string-to-MasterMessageModel and
    /// string-to-UserSettingsModel entries never share storage. The dictionary has no locking.
    /// </summary>
    public static class CacheDictionary<TKey, TValue>
    {
        private static readonly Dictionary<TKey, CacheItem<TValue>> _cache = new Dictionary<TKey, CacheItem<TValue>>();

        /// <summary>
        /// Stores a value in the static cache.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void Store(TKey key, TValue value)
        {
            // Twelve hours when no lifetime is given.
            Store(key, value, TimeSpan.FromHours(12)); // 12 hours default.
        }

        /// <summary>
        /// Stores a value in the static cache.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="expiration">Expiration period for this value.</param>
        public static void Store(TKey key, TValue value, TimeSpan expiration)
        {
            // Storing under an existing key replaces the entry and restarts its clock.
            _cache[key] = new CacheItem<TValue>(value, expiration);
        }

        /// <summary>
        /// Retrieves a value from the static cache.
        /// </summary>
        /// <param name="key">Lookup key.</param>
        /// <returns>Valid value, or NULL if the value was not found or has expired.</returns>
        public static TValue Get(TKey key)
        {
            if (_cache.ContainsKey(key) == false) return default(TValue);

            var item = _cache[key];

            // Expiry is checked only on read; an expired entry stays in memory until it is read or
            // removed. An entry stored at 10:00 for five minutes is gone on a read at 10:05.
            if (DateTimeOffset.Now - item.Created >= item.Expiration)
            {
                _cache.Remove(key);
                return default(TValue);
            }

            return item.Value;
        }

        /// <summary>
        /// Removes an item from the static cache.
        /// </summary>
        /// <param name="key"></param>
        public static void Remove(TKey key)
        {
            _cache.Remove(key);
        }
    }
}
