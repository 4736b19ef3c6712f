/*
 * An ordered, append-only list of history events that can be counted and enumerated in insertion
 * order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Metadata.Formatting;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Metadata.Values.Mapping;
using NodaTime;

namespace PriraTor.WebApps.Metadata;

public class History : IHistory
{
    private readonly List<IHistoryEvent> _collection;

    /// <summary>
    /// A null collection gives an empty history; otherwise the events are copied, so later changes
    /// to the caller's sequence are not seen.
    /// </summary>
    public History(IEnumerable<IHistoryEvent> collection = null)
    {
        _collection = collection?.ToList() ?? new();
    }

    public IEnumerator<IHistoryEvent> GetEnumerator()
    {
        return _collection.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public int Count => _collection.Count;

    public void Add(IHistoryEvent @event)
    {
        _collection.Add(@event);
    }
}
