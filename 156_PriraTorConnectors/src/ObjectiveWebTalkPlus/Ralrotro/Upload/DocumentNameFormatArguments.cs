/*
 * Holds the free text and transaction reference passed to a document name formatter.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Upload;

internal record DocumentNameFormatArguments
{
    public required string FreeText { get; init; }
    public required string TransactionReference { get; init; }
}
