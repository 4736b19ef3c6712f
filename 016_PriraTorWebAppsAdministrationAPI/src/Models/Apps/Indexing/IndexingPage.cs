using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Imports;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing;

/// <summary>
/// The administration API's view of an indexing (RIA) page: the flat stored page grouped into
/// import, pre-processing, actions and import sources. AdministrationIndexingPageProfile maps it
/// to and from the stored RIAPage; fields and permissions are filled by their own strategies.
/// </summary>
public class IndexingPage : FieldedPageBase
{
    public Import Import { get; set; } = new();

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
