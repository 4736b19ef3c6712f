using PriraTor.ObjectiveEcmApi.Common;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

/// <summary>
/// A parent which always creates filing structures when a new folder needs to be filed. If the file type allows subfolders
/// then this depends on system configuration.
/// </summary>
internal record CreateParentFolderOptions
{
    /// <summary>
    /// Parse fills the first three properties; CatalogueFieldValues is never set by it.
    /// </summary>
    public required string TypeId { get; init; }
    public required string FolderName { get; init; }
    public SearchCondition? SearchCondition { get; init; }
    public IReadOnlyList<CatalogueFieldValue>? CatalogueFieldValues { get; init; }
}
