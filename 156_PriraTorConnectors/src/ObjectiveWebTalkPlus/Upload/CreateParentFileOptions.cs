using PriraTor.ObjectiveEcmApi.Common;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

/// <summary>
/// A parent which always creates filing structures when a new file needs to be filed. If the file type allows subfiles
/// then this depends on system configuration.
/// </summary>
internal record CreateParentFileOptions
{
    /// <summary>
    /// Parse fills the first four properties; CatalogueFieldValues is never set by it.
    /// </summary>
    public required string TypeId { get; init; }
    public required string FileName { get; init; }
    public required string HomeLocationId { get; init; }
    public SearchCondition? SearchCondition { get; init; }
    public IReadOnlyList<CatalogueFieldValue>? CatalogueFieldValues { get; init; }
}
