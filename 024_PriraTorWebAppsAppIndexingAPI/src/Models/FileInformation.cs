/*
 * File details: identity, name, thumbnail, MIME type, size, history and metadata.
 */
using PriraTor.WebApps.API.Contracts.Shared.Metadata;

namespace PriraTor.WebApps.App.Indexing.API.Models;

public class FileInformation
{
    public Guid Id { get; set; }

    public string Name { get; set; }

    /// <summary>
    /// Both arrays start empty, so an unset value enumerates as nothing rather than as null.
    /// </summary>
    public HistoryEvent[] History { get; set; } = new HistoryEvent[0];

    public MetadataItemModel[] Metadata { get; set; } = new MetadataItemModel[0];

    public Thumbnail Thumbnail { get; set; }

    public string MimeType { get; set; }

    public long Size { get; set; }
}
