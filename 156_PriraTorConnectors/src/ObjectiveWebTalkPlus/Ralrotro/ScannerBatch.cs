/*
 * Describes a scanner batch record and the document types it allows. The batch combines a main
 * list and an additional list of document type ids into one merged list.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro;

internal record ScannerBatch : IObjectId
{
    public const string IsDisabledField = "Is Disabled";
    public const string ManagedByField = "Managed By";
    public const string DocumentTypesField = "Document Types";
    public const string AdditionalDocTypesField = "Additional Document Types";

    public required string Id { get; init; }
    public required string Name { get; init; }
    public required bool IsDisabled { get; init; }
    public required string ManagedBy { get; init; }
    public required IReadOnlyList<string> DocumentTypes { get; init; }
    public required IReadOnlyList<string> AdditionalDocTypes { get; init; }
    public required bool CanUserSee { get; init; }

    /// <summary>
    /// The main list comes first and duplicates are dropped, so ["A","B"] and ["B","C"] give
    /// ["A","B","C"]. A new array is built on each read.
    /// </summary>
    public IReadOnlyList<string> AllDocumentTypeIds =>
        DocumentTypes.Concat(AdditionalDocTypes).Distinct().ToArray();
}
