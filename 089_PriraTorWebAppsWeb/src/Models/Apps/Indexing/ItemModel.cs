// Written for the build: the item on the indexing detail page. ItemDetailRequestHandler maps the item's id onto it
// (ItemModelConverter), then the file's subject, attachments and artefacts (Files) and its history (History).
using System.Collections.Generic;
using NodaTime;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing;

public class ItemModel
{
    public string Id { get; set; }
    public List<FileModel> Files { get; set; } = new();
    public List<HistoryModel> History { get; set; } = new();
}

/// <summary>One event of the item's history, with the comments its metadata carried.</summary>
public class HistoryModel
{
    public Instant Timestamp { get; set; }
    public string Type { get; set; }
    public string User { get; set; }
    public string? Comments { get; set; }
}
