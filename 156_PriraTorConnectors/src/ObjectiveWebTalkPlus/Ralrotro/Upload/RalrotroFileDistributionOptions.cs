/*
 * Input for a file distribution: the document type, its free-text name part and the transaction
 * reference.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Upload;

internal record RalrotroFileDistributionOptions
{
    public required DocumentType DocumentType { get; init; }
    public required string DocumentNameFreeText { get; init; }
    public required string TransactionReference { get; init; }
}
