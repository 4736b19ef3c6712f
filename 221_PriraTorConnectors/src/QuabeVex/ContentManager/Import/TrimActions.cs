/*
 * Holds the import settings consumed by `DocumentImporter`: query variables, fields to write back
 * to records, and per-run import options. The `Order` values on the data members fix the member
 * order used in serialization.
 */
using ServiceStack.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Import;

[DataContract]
public class SearchVariable
{
    [DataMember(Order = 1)]
    public string? Name { get; set; }

    [DataMember(Order = 2)]
    public VariableDataTypes DataType { get; set; }

    [DataMember(Order = 3)]
    public string? Value { get; set; }

    [DataMember(Order = 4)]
    public string? Minimum { get; set; }

    [DataMember(Order = 5)]
    public string? Maximum { get; set; }

    [DataMember(Order = 6)]
    public string? BeforeSearchModifier { get; set; }

    [DataMember(Order = 7)]
    public string? AfterSearchModifier { get; set; }

    [DataMember(Order = 8)]
    public bool SaveOnCompletion { get; set; }
    /// <summary>
    /// Shallow copy. Every member is a string, enum or bool, so the copy shares no mutable state
    /// with the original.
    /// </summary>
    public SearchVariable Clone()
    {
        return (SearchVariable)this.MemberwiseClone();
    }
}

[DataContract]
public class UpdateField
{
    [DataMember(Order = 1)]
    public string? Name { get; set; }

    [DataMember(Order = 2)]
    public FieldDataTypes DataType { get; set; }

    [DataMember(Order = 3)]
    public string? Value { get; set; }
}

/// <summary>
/// `UpdateFieldsOnSuccess` is posted before retrieval and `UpdateFieldsOnError` after a failed
/// retrieval. `ReturnFields` is passed to the retrieval strategy.
/// </summary>
internal sealed class RecordImportOptions
{
    public required List<string> ReturnFields { get; init; }
    public required List<UpdateField> UpdateFieldsOnSuccess { get; init; }
    public required List<UpdateField> UpdateFieldsOnError { get; init; }
    public required bool Checkout { get; init; }
    public required string? CheckoutComments { get; init; }
    public required bool DownloadAllRevisions { get; init; }
}
