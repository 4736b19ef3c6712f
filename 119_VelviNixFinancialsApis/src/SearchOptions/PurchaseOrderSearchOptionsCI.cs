using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace VelviNix.FinancialsApis.SearchOptions;

/// <summary>
/// Class that defines search options for searching the PurchaseOrder CI objects, which is the Purchase Order CI objects. 
/// </summary>
public record PurchaseOrderSearchOptionsCI
{
    /// <summary>
    /// Record that defines search options for searching the PurchaseOrder CI objects, which is the Purchase Order CI objects.
    /// </summary>
    public PurchaseOrderSearchOptionsCI() { }

    /// <summary>
    /// Gets the API endpoint suffix to use. This should be the base PurchaseOrder CI endpoint name.
    /// </summary>
    public string? ApiEndpointSuffix { get; init; }
    /// <summary>
    /// Gets the search expression to use, if any (used if non-null]. This should use the strongly-typed Goods Receipt data type.
    /// </summary>
    public ISearchElement<GoodsReceiptSearchFields>? SearchExpression { get; init; }

    /// <summary>
    /// Creates a copy of the PurchaseOrderSearchOptionsCI.
    /// </summary>
    /// <param name="original">The original  PurchaseOrderSearchOptionsCI  search options to copy.</param>
    protected PurchaseOrderSearchOptionsCI(PurchaseOrderSearchOptionsCI original)
    {
        // This constructor backs with expressions for this record, so any newly added property
        // needs its own assignment here to survive copying.
        ApiEndpointSuffix = original.ApiEndpointSuffix;
        // Only the reference is copied, so both records point at one expression, and equality
        // relies on that expression's Equals.
        SearchExpression = original.SearchExpression;
    }
}
