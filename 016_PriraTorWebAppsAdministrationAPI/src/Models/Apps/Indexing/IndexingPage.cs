using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Imports;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing;

/// <summary>
/// The administration API's view of an indexing (RIA) page: the flat stored page grouped into
/// import, display, pre-processing, actions and import sources. AdministrationIndexingPageProfile maps it
/// to and from the stored RIAPage; fields and permissions are filled by their own strategies.
/// </summary>
public class IndexingPage : FieldedPageBase
{
    public Import Import { get; set; } = new();

    /// <summary>The viewer's, list's and auto-open settings; a page posted without it keeps its stored ones.</summary>
    public IndexingDisplay? Display { get; set; }

    public Pipeline PreProcessing { get; set; } = new();

    public IndexingCustomAction[] Actions { get; set; } = System.Array.Empty<IndexingCustomAction>();

    public IndexingImportModel[] Imports { get; set; } = System.Array.Empty<IndexingImportModel>();

    public Permissions Permissions { get; set; } = new();

    /// <summary>The page's queue types (shared or personal), as GetQueueTypesRequest lists them.</summary>
    public QueueTypeModel[] Queues { get; set; } = [];
}

/// <summary>
/// Who may use, manage and own an indexing (or monitor) page.
/// </summary>
public class Permissions
{
    public Permission[] Users { get; set; } = [];
    public Permission[] Managers { get; set; } = [];
    public Permission[] Owners { get; set; } = [];
}

/// <summary>
/// Where and how items come into the page: the pending folder, import metadata, scan profiles,
/// uploads and the fields shown at capture.
/// </summary>
public class Import
{
    public string? Path { get; set; }

    public bool RequireImportMetadata { get; set; }

    public Guid[] ScanProfileId { get; set; } = System.Array.Empty<Guid>();

    public bool AllowUploads { get; set; }

    public string[] FileTypeWhitelist { get; set; } = System.Array.Empty<string>();

    public Permission[] UploadUsers { get; set; } = System.Array.Empty<Permission>();

    public Capture Capture { get; set; } = new();
}

/// <summary>
/// Ids of the page fields entered at capture.
/// </summary>
public class Capture
{
    public string[] Fields { get; set; } = System.Array.Empty<string>();
}

/// <summary>
/// How the page's items are shown and opened. Each member starts at the stored page's default.
/// </summary>
public class IndexingDisplay
{
    public GeneralDisplay General { get; set; } = new();
    public ListDisplay List { get; set; } = new();
    public ProcessDisplay Process { get; set; } = new();
}

/// <summary>
/// The item viewer: badges, the PDF viewer and which document edits users may make.
/// </summary>
public class GeneralDisplay
{
    public bool ShowBadges { get; set; } = true;
    public string? PdfViewerZoom { get; set; } = "auto";
    public bool EditPdfEnabled { get; set; }
    public bool UploadAttachmentEnabled { get; set; }
    public string[]? UploadAttachmentFileTypeWhitelist { get; set; }
    public bool SplitEnabled { get; set; }
    public bool CopyMetadataDefault { get; set; } = true;
    public bool CopyMetadataUserAccess { get; set; } = true;
    public bool DeleteDocumentPageEnabled { get; set; }
    public bool RotateDocumentPageEnabled { get; set; } = true;
    public bool DownloadDocumentEnabled { get; set; }
    public bool MovePageEnabled { get; set; } = true;
    public bool ShowFieldsHeader { get; set; } = true;
    public string? PdfSidebar { get; set; } = "thumbs";
    public bool UseFullScreenWidth { get; set; }
    public bool UseFullWidthGrids { get; set; }
    public string? FieldsColWidth { get; set; } = "3";
    public string? GridFieldsHeight { get; set; } = "";
    public string? ConfidenceBadgeDisplayLevel { get; set; } = "high";
}

/// <summary>
/// The queue list: its default view and count, export, notes, auto refresh and its detail and content views.
/// </summary>
public class ListDisplay
{
    public string? DefaultView { get; set; } = "content";
    public int DefaultListCount { get; set; } = 25;
    public bool ShowExport { get; set; }
    public ListNoteConfigurationModel ListNoteDisplay { get; set; }
    public AutoRefreshOptions AutoRefresh { get; set; } = new();
    public DetailDisplayOptions Detail { get; set; } = new();
    public ContentDisplayOptions Content { get; set; } = new();
}

public class AutoRefreshOptions
{
    public bool Enabled { get; set; }
    public int Timeout { get; set; } = 30;
}

/// <summary>
/// The list's detail view: its columns, merge, thumbnails and the page's actions offered in bulk.
/// </summary>
public class DetailDisplayOptions
{
    public bool Enabled { get; set; }
    public bool EnableCustomColumns { get; set; }
    public bool EnableMerge { get; set; }
    public bool ShowThumbnails { get; set; }
    public CustomColumn[] CustomColumns { get; set; } = [];
    public BulkActions BulkActions { get; set; } = new();
}

/// <summary>
/// Ids of the page's actions that run on several items at once.
/// </summary>
public class BulkActions
{
    public Guid[] Actions { get; set; } = [];
}

/// <summary>
/// The list's content view: metadata summary, thumbnails, history, sort and hidden fields.
/// </summary>
public class ContentDisplayOptions
{
    public bool Enabled { get; set; } = true;
    public bool EnableMetadata { get; set; }
    public bool ShowMetadata { get; set; }
    public DetailThumbnailSize ThumbnailSize { get; set; }
    public bool ListShowHistory { get; set; }
    public string? ListDefaultSort { get; set; } = "timestamp";
    public bool CustomMetaDataSelection { get; set; }
    public string[]? HiddenFields { get; set; }
}

/// <summary>
/// Which item opens next after one is processed (None: none), and in which order.
/// </summary>
public class ProcessDisplay
{
    public AutoOpenType AutoOpenType { get; set; }
    public AutoOpenOrder AutoOpenOrder { get; set; } = AutoOpenOrder.Descending;
}

/// <summary>
/// The page's pre-processing pipeline: its stages in run order.
/// </summary>
public class Pipeline
{
    public PipelineStage[] Stages { get; set; } = System.Array.Empty<PipelineStage>();
}

/// <summary>
/// One pre-processing stage and the processor it runs.
/// </summary>
public class PipelineStage
{
    public Guid Id { get; set; } = Guid.NewGuid();

    public string? Name { get; set; }

    public string? Description { get; set; }

    public string? ShortName { get; set; }

    public bool Enabled { get; set; } = true;

    public StageProcessor? Processor { get; set; }
}
