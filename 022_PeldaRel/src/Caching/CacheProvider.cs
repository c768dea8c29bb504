using System;
using System.Collections.Generic;
using System.Linq;

namespace PeldaRel.Caching {
    /// <summary>
    /// In-memory cache whose entries expire after their time-to-live. Expired entries are dropped
    /// when the cache is next read, so they never show in Keys or Get. The priority is kept with
    /// each entry; nothing is evicted before its time runs out.
    /// </summary>
    internal class CacheProvider {
        class CacheEntry {
            public object Item;
            public DateTime ExpiresUtc;
            public CacheItemPriority Priority;
        }

        readonly Dictionary<object, CacheEntry> _entries = new Dictionary<object, CacheEntry>();
        readonly object _lock = new object();

        public IEnumerable<K> Keys<K>() {
            lock (_lock) {
                RemoveExpired();
                return _entries.Keys.OfType<K>().ToList();
            }
        }

        public void Remove<K>(K key) {
            lock (_lock) {
                _entries.Remove(key);
            }
        }

        public void Add(int key, object item, TimeSpan timeToLive, CacheItemPriority priority) {
            lock (_lock) {
                _entries[key] = new CacheEntry { Item = item, ExpiresUtc = DateTime.UtcNow + timeToLive, Priority = priority };
            }
        }

        /// <summary>
        /// Returns the default of V when the key is absent, expired or holds another type.
        /// </summary>
        public V Get<K, V>(K key) {
            lock (_lock) {
                RemoveExpired();
                return _entries.TryGetValue(key, out CacheEntry entry) && entry.Item is V value ? value : default(V);
            }
        }

        void RemoveExpired() {
            var now = DateTime.UtcNow;
            foreach (var key in _entries.Where(e => e.Value.ExpiresUtc <= now).Select(e => e.Key).ToList()) {
                _entries.Remove(key);
            }
        }
    }
}
