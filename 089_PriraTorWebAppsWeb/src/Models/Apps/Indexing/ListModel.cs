// Written for the build: the indexing list page's model as GetListQueueHandler builds it (QueueId stays null
// when the page or queue may not be seen), with the list configuration the Vue list component reads.
using PriraTor.WebApps.App.Indexing.API.Models;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing;

/// <summary>
/// Plain settable properties with no logic. The top-level members describe the page and its
/// columns, while Vue groups the settings for the list component.
/// </summary>
public class ListModel
{
    public string? PageName { get; set; }
    public string? PageId { get; set; }
    /// <summary>
    /// Typed as Guid? here but as string in VueListConfiguration, so a value set on one is not
    /// carried over to the other by these types.
    /// </summary>
    public Guid? QueueId { get; set; }
    public int ColumnCount { get; set; }
    public bool EnableMetadata { get; set; }
    public bool EnableUploads { get; set; }
    public string[]? FileTypeWhitelist { get; set; }
    public bool CustomMetaDataSelection { get; set; }
    public string[]? HiddenFields { get; set; }
    public bool ShowMetadata { get; set; }
    public string? DefaultView { get; set; }
    public string[]? CustomColumns { get; set; }
    public VueListConfiguration? Vue { get; set; }
    public IEnumerable<CustomActionModel>? BulkActions { get; set; }
}

/// <summary>
/// Content, Detail and AutoRefresh are nullable sections. Content and Detail also carry their own
/// Enabled flag, so a section can be present but switched off.
/// </summary>
public class VueListConfiguration
{
    public string? QueueId { get; set; }
    public string? Filter { get; set; }
    public int DefaultShowCount { get; set; }
    public bool ShowExport { get; set; }
    public VueListNoteDisplay NoteDisplay { get; set; }
    public string[]? FileTypeWhitelist { get; set; }
    public string? DefaultView { get; set; }
    public VueListContentConfiguration? Content { get; set; }
    public VueListDetailConfiguration? Detail { get; set; }
    public bool EnableUpload { get; set; }
    public VueAutoRefreshConfiguration? AutoRefresh { get; set; }
}

public class VueListContentConfiguration
{
    public bool EnableMetadata { get; set; }
    public bool ShowMetadata { get; set; }
    public bool ListShowHistory { get; set; }
    public string? ListDefaultSort { get; set; }
    public bool CustomMetaDataSelection { get; set; }
    public string[]? HiddenFields { get; set; }
    public ThumbnailSize Thumbnail { get; set; }
    public bool Enabled { get; set; }
}

public class VueListDetailConfiguration
{
    public bool Enabled { get; set; }
    public bool ShowThumbnails { get; set; }
    public VueDetailColumn[]? Columns { get; set; }
    public ItemActionModel[]? BulkActions { get; set; }
    public bool CanMerge { get; set; }
}

public class VueAutoRefreshConfiguration
{
    public bool Enabled { get; set; }
    /// <summary>
    /// An int that defaults to 0 when unset; no unit is fixed by this type.
    /// </summary>
    public int Timeout { get; set; }
}
