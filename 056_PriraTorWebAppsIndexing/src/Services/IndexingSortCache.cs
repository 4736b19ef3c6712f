/*
 * Holds one sort string per queue and user in memory, shared by all callers of the same instance.
 */
using System;
using System.Collections.Concurrent;

namespace PriraTor.WebApps.Indexing.Services
{
    public class IndexingSortCache : IIndexingSortCache
    {
        private ConcurrentDictionary<string, string> _cache { get; set; } = new ConcurrentDictionary<string, string>();

        public string GetSort(Guid queueId, string userId)
        {
            // A queue id and user "bob" give the key "<queueGuid>-bob".
            var key = queueId + "-" + userId;
            if (_cache.TryGetValue(key, out string sort))
            {
                return sort;
            }

            // Null means no sort has been stored for this pair.
            return null;
        }

        public void SetSort(Guid queueId, string userId, string sort)
        {
            var key = queueId + "-" + userId;
            // The indexer adds the entry, or overwrites any earlier sort for the same key.
            _cache[key] = sort;
        }
    }
}
