namespace PriraTor.Connectors.QuabeVex.ContentManager.Import;

/// <summary>
///     Settings used to export documents from Content Manager.
/// </summary>
internal sealed class BulkImportSettings
{
    /// <summary>
    /// Properties are mutable and have no defaults, so lists stay null until they are assigned.
    /// </summary>
    public string Query { get; set; }
    public List<SearchVariable> SearchVariables { get; set; }
    public List<UpdateField> UpdateFieldsOnSuccess { get; set; }
    public List<UpdateField> UpdateFieldsOnError { get; set; }
    public int PageSize { get; set; }
}
