using FluentResults;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Import;

/// <summary>
/// The data type of a bulk import search variable.
/// </summary>
public enum VariableDataTypes
{
    String,
    Date,
    DateTime,
}

/// <summary>
/// The data type of a field that a bulk import updates on each record it imports.
/// </summary>
public enum FieldDataTypes
{
    String,
    Date,
    DateTime,
    Decimal,
    Integer,
    Long,
}

/// <summary>
/// When a search variable's modifier is applied: before the search is run, or after it completed.
/// </summary>
public enum ModifierTypes
{
    BeforeSearch,
    AfterSearch,
}

/// <summary>
/// Retrieves a record's documents (the current revision, or all revisions) into the import folder.
/// </summary>
internal interface IDocumentRetrievalStrategy
{
    Task<Result> RetrieveDocuments(long record_uri, CancellationToken cancellation_token);
}
