/*
 * History response for one item: its events and metadata start as empty arrays, while the
 * namespace filter list may be null.
 */
using PriraTor.WebApps.API.Contracts.Shared.Metadata;

namespace PriraTor.WebApps.App.Indexing.API.Models;

public class GetItemHistoryResponse
{
    public Guid ItemId { get; set; }
    public string[]? NamespaceFilters { get; set; }
    public HistoryEvent[] Events { get; set; } = [];
    public MetadataItemModel[] Metadata { get; set; } = new MetadataItemModel[0];
}
