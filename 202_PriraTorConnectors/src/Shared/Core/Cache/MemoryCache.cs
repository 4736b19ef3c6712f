/*
 * Holds one list in memory with a timestamp: setting Items records the time and clears the
 * invalidated flag, and HasExpired compares the list's age with CacheLifetime. Expiry and
 * invalidation are only reported and never applied to Items.
 */
namespace PriraTor.Connectors.Shared.Core.Cache;

internal class MemoryCache<T> : ICacheProvider<T>
{
    private IReadOnlyList<T> _cachedItems = Array.Empty<T>();
    private bool _isDisposed;

    public IReadOnlyList<T> Items
    {
        get => _cachedItems;
        set
        {
            _cachedItems = value;
            LastUpdated = DateTime.Now;
            Invalidated = false;
        }
    }

    public DateTime? LastUpdated { get; private set; }

    public TimeSpan CacheLifetime { get; set; } = TimeSpan.FromMinutes(20);

    public bool HasExpired
    {
        get
        {
            if (LastUpdated == null)
            {
                return true;
            }

            var now = DateTime.Now;
            var time_difference = now.Subtract(LastUpdated.Value);

            // The comparison is strict, so with the 20-minute default an age of exactly 20 minutes
            // is not yet expired.
            return time_difference > CacheLifetime;
        }
    }

    public bool Invalidated { get; private set; }

    public void Invalidate()
    {
        Invalidated = true;
    }

    public void Dispose()
    {
        if (!_isDisposed)
        {
            _cachedItems = null!;
            _isDisposed = true;
        }
    }
}
