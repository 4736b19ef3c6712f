using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    // Defines a cache provider with the items accessible as a list
    internal interface ICacheProvider<T> : ICacheProvider
    {
        // The items in the cache
        IReadOnlyList<T> Items { get; set; }
    }
}
