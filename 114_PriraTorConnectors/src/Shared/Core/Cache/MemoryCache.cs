namespace PriraTor.Connectors.Shared.Core.Cache;

using System;
using System.Collections.Generic;

/// <summary>
/// Provides a cache that stores items in memory
/// </summary>
/// <remarks>
/// Designed for caches that are recreated rarely or are used in sections where multiple plugins, actions or fields
/// could benefit from knowing the cache is already up to date
/// </remarks>
/// <typeparam name="T">The type of item being cached</typeparam>
internal class MemoryCache<T> : ICacheProvider<T>
{
    private bool _isDisposed;

    private IReadOnlyList<T> _cachedItems = [];

    /// <summary>
    /// Gets or sets the currently cached items
    /// </summary>
    public IReadOnlyList<T> Items
    {
        get => _cachedItems;
        // Assigning items is what refreshes the cache: it resets the age and clears the
        // invalidated flag.
        set
        {
            _cachedItems = value;
            // Local time is used on both sides of the HasExpired subtraction, so they stay
            // consistent.
            LastUpdated = DateTime.Now;
            Invalidated = false;
        }
    }

    /// <summary>
    /// Gets the length of time the cache is valid
    /// </summary>
    public TimeSpan CacheLifetime { get; set; } = TimeSpan.FromMinutes(20);

    /// <summary>
    /// Gets the date at which the cache was last refreshed
    /// </summary>
    public DateTime? LastUpdated { get; private set; }

    /// <summary>
    /// Gets a value indicating whether the cache has expired
    /// </summary>
    public bool HasExpired
    {
        get
        {
            bool has_expired = false;

            if (LastUpdated != null)
            {
                var time_since_update = DateTime.Now.Subtract(LastUpdated.Value);

                if (time_since_update > CacheLifetime)
                {
                    has_expired = true;
                }
            }
            else
            {
                // A cache that has never been filled counts as expired.
                has_expired = true;
            }

            return has_expired;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the cache has been invalidated
    /// </summary>
    public bool Invalidated { get; private set; }

    /// <summary>
    /// Invalidates the cache and forces it to update items the next time it is used
    /// </summary>
    public void Invalidate()
    {
        Invalidated = true;
    }

    public void Dispose()
    {
        if(!_isDisposed)
        {
            // After dispose, Items returns null.
            _cachedItems = null!;
            _isDisposed =true;
        }
    }
}
