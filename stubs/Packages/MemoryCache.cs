// Stand-in for the MemoryCache package (a small static in-memory cache): a thread-safe store kept for
// the life of the process.
using System.Collections.Concurrent;

namespace MemoryCache
{
    public static class Cache
    {
        static readonly ConcurrentDictionary<string, object> Items = new ConcurrentDictionary<string, object>();

        public static bool Exists(string key) => Items.ContainsKey(key);

        public static object Get(string key) => Items.TryGetValue(key, out var value) ? value : null;

        public static void Store(string key, object value) => Items[key] = value;

        public static void Remove(string key) => Items.TryRemove(key, out _);
    }
}
