/*
 * Defines the JSON-shaped configuration of an indexing custom action: the action itself, its
 * permissions, hook flags, display settings, visibility rules, and two polymorphic lists of
 * frontends and stages. The frontend and stage base classes carry NJsonSchema's
 * JsonInheritanceConverter, so each element is written with a discriminator string and read back
 * as the subclass registered for that string. Adding a subclass therefore also needs a
 * JsonInheritance attribute with a new key. Initializers supply defaults when a property is absent
 * from incoming JSON, and nested objects that start as new instances stay non-null unless the JSON
 * sets them to null explicitly.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Visibility;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using Newtonsoft.Json;
using NJsonSchema.NewtonsoftJson.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions;

/// <summary>
/// Root of the custom action configuration. Frontends and Stages are nullable arrays with no
/// initializer, so callers must handle null as well as empty, while Permissions, Hooks and
/// Visibility start as new objects.
/// </summary>
public class IndexingCustomAction
{
    public Guid? Id { get; set; }
    public string? Name { get; set; }
    public string? Alias { get; set; }
    public string? Description { get; set; }
    /// <summary>
    /// Enabled and RequireValidation default to true, so JSON that omits them gives an enabled
    /// action that requires validation; the remaining flags default to false.
    /// </summary>
    public bool Enabled { get; set; } = true;
    public bool RequireValidation { get; set; } = true;
    public bool Hidden { get; set; }
    public bool AutomaticallyFault { get; set; }
    public bool RemoveTemporaryNotes { get; set; }
    public bool BulkAction { get; set; }
    public IndexingCustomActionRedirect? Redirect { get; set; }
    public IndexingCustomActionPermissions Permissions { get; set; } = new();
    public IndexingCustomActionHooks Hooks { get; set; } = new();
    public bool RunPreProcessors { get; set; }
    public IndexingCustomActionDisplay? Display { get; set; }
    public IndexingCustomActionFrontend[]? Frontends { get; set; }
    public IndexingCustomActionStage[]? Stages { get; set; }
    public IndexingCustomActionVisibility Visibility { get; set; } = new();
}

public class IndexingCustomActionAttachmentSelectionFrontEnd : IndexingCustomActionFrontend
{
    public bool SelectAllDefault { get; set; }
}

public class IndexingCustomActionCaptureFrontend : IndexingCustomActionFrontend
{
    public Field[]? Fields { get; set; }
    public bool Validate { get; set; }
}

public class IndexingCustomActionConfirmationFrontend : IndexingCustomActionFrontend
{
    public string? Title { get; set; }
    public string? Icon { get; set; }
    public bool RequireAcceptance { get; set; }
    public string? AcceptanceMessage { get; set; }
    public string? AcceptMatch { get; set; }
    public string? Message { get; set; }
    public string? Variant { get; set; }
}

/// <summary>
/// Adds no settings of its own; the base stage properties and its "delete" discriminator are all
/// this stage carries.
/// </summary>
public class IndexingCustomActionDeleteStage : IndexingCustomActionStage;

public class IndexingCustomActionDisplay
{
    public string? Name { get; set; }
    public string? Variant { get; set; }
    public string? Icon { get; set; }
    public bool Outline { get; set; }
}

/// <summary>
/// Each key maps to a concrete frontend type, and the key, not the class name, is what appears in
/// stored JSON, so renaming a key stops existing data from reading back while renaming a class with
/// its attribute does not.
/// </summary>
[JsonConverter(typeof(JsonInheritanceConverter))]
[JsonInheritance("capture", typeof(IndexingCustomActionCaptureFrontend))]
[JsonInheritance("queue-selection", typeof(IndexingCustomActionQueueSelectionFrontend))]
[JsonInheritance("confirmation", typeof(IndexingCustomActionConfirmationFrontend))]
[JsonInheritance("attachment-selection", typeof(IndexingCustomActionAttachmentSelectionFrontEnd))]
public abstract class IndexingCustomActionFrontend
{
    public Guid? Id { get; set; }
    public string? Name { get; set; }
    public string? Alias { get; set; }
    public string? Description { get; set; }
    public string? Heading { get; set; }
}

public class IndexingCustomActionHistoryStage : IndexingCustomActionStage
{
    public string? EventType { get; set; }
    public string? Comment { get; set; }
}

public class IndexingCustomActionHooks
{
    public bool IsPostMergeHook { get; set; }
    public bool IsPreMergeHook { get; set; }
    public bool IsMovePageHook { get; set; }
    public bool IsRotateHook { get; set; }
    public bool IsDeleteHook { get; set; }
    public bool IsPrimarySplitHook { get; set; }
    public bool IsSecondarySplitHook { get; set; }
    public bool IsEditPdfHook { get; set; }
    public bool IsEditPdfSplitHook { get; set; }
}

public class IndexingCustomActionPermissions
{
    /// <summary>
    /// The permission settings are plain strings defaulting to "simple", "users" and "managers";
    /// nothing here limits them to a set of values. Both permission arrays start empty rather than
    /// null.
    /// </summary>
    public string ActionPermissionMode { get; set; } = "simple";
    public string ActionAccess { get; set; } = "users";
    public string BulkActionAccess { get; set; } = "managers";
    public Permission[] ActionPermissions { get; set; } = [];
    public Permission[] BulkActionPermissions { get; set; } = [];
}

public class IndexingCustomActionQueueSelectionFrontend : IndexingCustomActionFrontend
{
    public IndexingCustomActionQueueSelectionType SelectionType { get; set; }
    public string[]? RestrictedPageIds { get; set; }
    public bool Required { get; set; } = true;
    public string? DefaultPage { get; set; }
    public bool FriendlyPersonalQueueNames { get; set; }
    public Guid? SpecificGroupId { get; set; }
}

// A stage subclass must be listed here to round-trip through JSON. Key and class name need not
// match: "generate-attachment" maps to IndexingCustomActiobelnoLorAttachmentStage.
[JsonConverter(typeof(JsonInheritanceConverter))]
[JsonInheritance("brilelin-upload", typeof(IndexingCustomActionBrilelinUploadStage))]
[JsonInheritance("prirator-server", typeof(IndexingCustomActionPriraTorServerStage))]
[JsonInheritance("route", typeof(IndexingCustomActionRouteStage))]
[JsonInheritance("app-indexing", typeof(IndexingCustomActionAppIndexingStage))]
[JsonInheritance("app-forms", typeof(IndexingCustomActionAppFormsStage))]
[JsonInheritance("condition", typeof(IndexingCustomActionConditionStage))]
[JsonInheritance("condition-end", typeof(IndexingCustomActionConditionEndStage))]
[JsonInheritance("sql-query", typeof(IndexingCustomActionQueryStage))]
[JsonInheritance("update-metadata", typeof(IndexingCustomActionUpdateMetadataStage))]
[JsonInheritance("filesystem", typeof(IndexingCustomActionFilesystemStage))]
[JsonInheritance("azure-blob-storage", typeof(IndexingCustomActionAzureBlobStorageStage))]
[JsonInheritance("delete", typeof(IndexingCustomActionDeleteStage))]
[JsonInheritance("history", typeof(IndexingCustomActionHistoryStage))]
[JsonInheritance("smtp", typeof(IndexingCustomActionSmtpStage))]
[JsonInheritance("note", typeof(IndexingCustomActionNoteStage))]
[JsonInheritance("merge-attachments", typeof(IndexingCustomActionMergeAttachmentsStage))]
[JsonInheritance("generate-attachment", typeof(IndexingCustomActiobelnoLorAttachmentStage))]
[JsonInheritance("rename-item", typeof(IndexingCustomActionRenameItemStage))]
[JsonInheritance("increment-counter", typeof(IndexingCustomActionIncrementCounterStage))]
[JsonInheritance("classification", typeof(IndexingCustomActionClassificationStage))]
[JsonInheritance("move-page", typeof(IndexingCustomActionMovePageStage))]
[JsonInheritance("duplicate-item", typeof(IndexingCustomActionDuplicateItemStage))]
[JsonInheritance("api-endpoint", typeof(IndexingCustomActionApiEndpointStage))]
[JsonInheritance("redaction", typeof(IndexingCustomActionRedactionStage))]
[JsonInheritance("delete-page", typeof(IndexingCustomActionDeletePageStage))]
[JsonInheritance("identify-info", typeof(IndexingCustomActionIdentifyInfoStage))]
public abstract class IndexingCustomActionStage
{
    public Guid? Id { get; set; }
    public string? Name { get; set; }
    public string? Alias { get; set; }
    public string? Description { get; set; }
    public bool Disabled { get; set; }
    // NextStage is a nullable Guid of the same type as Id. Cascade defaults to true, while
    // Disabled and Index default to false.
    public Guid? NextStage { get; set; }
    public bool Cascade { get; set; } = true;
    public bool Index { get; set; }
}

public class IndexingCustomActionSummary
{
    /// <summary>
    /// Id is a non-nullable Guid here, unlike the nullable Id on IndexingCustomAction, so a summary
    /// always carries an Id value.
    /// </summary>
    public Guid Id { get; set; }
    public string? Name { get; set; }
    public string? Description { get; set; }
    public IndexingCustomActionDisplay? Display { get; set; }
}

public class IndexingCustomActionVisibility
{
    /// <summary>
    /// VisibilityRules is a public field, not a property; Newtonsoft.Json serializes public fields
    /// by default, so it still appears in JSON. It starts as an empty list of polymorphic rules.
    /// </summary>
    public List<IndexingCustomActionVisibilityRule> VisibilityRules = new();
}
