/*
 * Keeps one cache entry per profile id, each expiring a fixed age after it is created. Expired
 * entries are purged lazily on each lookup under a single lock, so an expired profile gets a fresh
 * entry on its next request.
 */
namespace PriraTor.Core.LineItems.Remoting.Caching;

public class GridProfilesMemoryCache
{
    private readonly TimeSpan _itemExpiryAge;
    private readonly Dictionary<Guid, GridProfileMemoryCache> _profiles;
    private readonly object _syncLock = new();

    public GridProfilesMemoryCache(TimeSpan item_expiry_age)
    {
        this._itemExpiryAge = item_expiry_age;
        this._profiles = new Dictionary<Guid, GridProfileMemoryCache>();
    }

    public GridProfileMemoryCache AddOrGetExisting(Guid profile_uid)
    {
        lock (this._syncLock)
        {
            this.RemoveExpired();

            if (this._profiles.TryGetValue(profile_uid, out var item))
            {
                return item;
            }

            // Expiry is fixed at creation and is not extended by later lookups. For example, with
            // a 10-minute age, an entry created at 12:00 is dropped on the first call at or after
            // 12:10.
            var expiry = DateTimeOffset.Now + this._itemExpiryAge;
            item = new GridProfileMemoryCache(profile_uid, expiry);
            this._profiles.Add(profile_uid, item);
            return item;
        }
    }

    private void RemoveExpired()
    {
        // Taking the same lock again is allowed because Monitor locks are re-entrant for the
        // thread that already holds it through AddOrGetExisting.
        lock (this._syncLock)
        {
            var now = DateTimeOffset.Now;
            // ToArray takes a snapshot, so removing entries does not invalidate the dictionary
            // enumeration.
            foreach (var item in this._profiles.ToArray())
            {
                if (item.Value.Expiry <= now)
                {
                    this._profiles.Remove(item.Key);
                }
            }
        }
    }
}
