/*
 * One history event: a type and timestamp, with optional metadata, user and display name that may
 * be null.
 */
using PriraTor.WebApps.API.Contracts.Shared.Metadata;

namespace PriraTor.WebApps.App.Indexing.API.Models;

public class HistoryEvent
{
    public string Type { get; set; }

    public DateTimeOffset Timestamp { get; set; }

    public MetadataItemModel[]? Metadata { get; set; }

    public string? User { get; set; }

    public string? DisplayName { get; set; }
}
