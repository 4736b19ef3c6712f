/*
 * Carries the values CreateSubFileOptionsParser reads for creating a sub file. The type, name and
 * home location are required, and the attributes and catalogue values are optional.
 */
using PriraTor.ObjectiveEcmApi.Common;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

internal record CreateSubFileOptions
{
    public required string TypeId { get; init; }
    public required string FileName { get; init; }
    public required string HomeLocationId { get; init; }
    public string? DisposalSchedule { get; init; }
    public string? PrimaryKeyword { get; init; }
    public string? FileNumber { get; init; }
    public IReadOnlyList<CatalogueFieldValue>? CatalogueFieldValues { get; init; }
}
