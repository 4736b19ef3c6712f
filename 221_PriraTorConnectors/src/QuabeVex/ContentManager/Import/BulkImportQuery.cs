namespace PriraTor.Connectors.QuabeVex.ContentManager.Import;

/// <summary>
///     A query used to export documents from Content Manager.
/// </summary>
internal sealed class BulkImportQuery
{
    /// <summary>
    /// Raw query text, kept unchanged.
    /// </summary>
    public string Query { get; }

    public BulkImportQuery(string query)
    {
        Query = query;
    }
}
