/*
 * Cache contract that adds a typed, settable read-only list of cached items.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    internal interface ICacheProvider<T> : ICacheProvider
    {
        public IReadOnlyList<T> Items { get; set; }
    }
}
