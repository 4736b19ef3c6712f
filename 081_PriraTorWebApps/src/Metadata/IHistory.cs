using System.Collections.Generic;
using NodaTime;

namespace PriraTor.WebApps.Metadata;

/// <summary>
/// The events recorded against an item, oldest first.
/// </summary>
public interface IHistory : IEnumerable<IHistoryEvent>
{
    int Count { get; }

    void Add(IHistoryEvent @event);
}

/// <summary>
/// One recorded event: when, what kind, by whom, and the metadata it carried.
/// </summary>
public interface IHistoryEvent
{
    Instant Timestamp { get; }

    string Type { get; }

    string User { get; }

    IMetadataCollection Metadata { get; }
}
