// Written for the build: the item detail page's state and client models as ItemDetailRequestHandler builds them,
// and the process request's answer and posted viewer data as ProcessItemRequestHandler reads and returns them.
using NodaTime;
using PriraTor.WebApps.App.Indexing.API.Models;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing;

public class StateModel
{
    /// <summary>Who holds the item's claim; null when nobody has claimed it.</summary>
    public ProcessingModel? Processing { get; set; }
}

public class ProcessingModel
{
    public IndexingUserModel? User { get; set; }
    public string? Message { get; set; }
    public Instant Timestamp { get; set; }
}

public class ItemStateModel
{
    public string? Message { get; set; }
}

public class ViewerConfigurationModel
{
    public bool CanInclude { get; set; }
    public string? PdfViewerZoom { get; set; }
    public string? PdfSidebar { get; set; }
    public bool CanEdit { get; set; }
    public bool CanSplit { get; set; }
    public bool SplitCopyMetadataDefault { get; set; }
    public bool SplitCopyMetadataUserAccess { get; set; }
    public bool CanDelete { get; set; }
    public bool CanRotate { get; set; }
    public bool CanMove { get; set; }
    public int PageNumber { get; set; }
}

public class PageDisplayModel
{
    public string? FieldsColWidth { get; set; }
    public string? ConfidenceBadgeDisplayLevel { get; set; }
    public string? GridFieldsHeight { get; set; }
    public bool UseFullScreenWidth { get; set; }
    public bool UseFullWidthGrids { get; set; }
    public bool CanDownload { get; set; }
    public bool CanUpload { get; set; }
    public string[]? UploadAttachmentFileTypeWhitelist { get; set; }
}

public class ProcessModel
{
    public Guid ActionId { get; set; }
    public Guid ProcessorId { get; set; }
}

/// <summary>The viewer's "data.viewer" form value: which of the item's files (by id) go into processing.</summary>
public class ViewerDataModel
{
    public ViewerIncludeModel[] Include { get; set; } = [];
}

public class ViewerIncludeModel
{
    public string Id { get; set; } = "";
    public bool Included { get; set; }
}
