/*
 * Declares a cache with a settable lifetime, expiry and invalidation flags, a last update time,
 * and a typed item list in the generic form.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache;

interface ICacheProvider
{
    TimeSpan CacheLifetime { get; set; }
    
    void Invalidate();
    /// <summary>
    /// Dispose is declared here without IDisposable, so a using statement cannot take this type.
    /// </summary>
    void Dispose();

    bool HasExpired { get; }
    bool Invalidated { get; }
    DateTime? LastUpdated { get; }
}

interface ICacheProvider<T> : ICacheProvider
{
    IReadOnlyList<T> Items { get; set; }
}
