/*
 * Mutable result for a grid input document match; a null DocumentLink marks it empty, as
 * EmptyResult produces with zero confidence and no column results.
 */
namespace PriraTor.Core.LineItems;

public struct GridInputDocumentResult(
    GridDocumentLink? document_link,
    decimal confidence,
    ColumnResult[]? column_results)
{
    public bool isEmpty => DocumentLink == null;

    public GridDocumentLink? DocumentLink = document_link;
    public decimal Confidence = confidence;
    public ColumnResult[]? ColumnResults = column_results;

    public static GridInputDocumentResult EmptyResult()
    {
        return new GridInputDocumentResult(null, 0.0m, null);
    }
}
