/*
 * One history entry: when it happened, its type, who caused it, and its attached metadata.
 */
using PriraTor.WebApps.Metadata.Values;
using NodaTime;

namespace PriraTor.WebApps.Metadata;

public class HistoryEvent : IHistoryEvent
{
    public HistoryEvent()
    {
    }

    /// <summary>
    /// Stamps the current instant from the system clock; the public constructor leaves Timestamp
    /// unset.
    /// </summary>
    protected HistoryEvent(string name, string user)
    {
        Timestamp = SystemClock.Instance.GetCurrentInstant();
        Type = name;
        User = user;
    }

    public Instant Timestamp { get; set; }

    public string Type { get; set; }

    public string User { get; set; }

    public IMetadataCollection Metadata { get; set; } = new MetadataCollection();
}
