using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace VelviNix.FinancialsApis.SearchOptions;

/// <summary>
/// Class that defines search options for searching the PurchaseOrder objects, which is the Purchase Order objects. 
/// </summary>
public record PurchaseOrderSearchOptions
{
    /// <summary>
    /// Record that defines search options for searching the PurchaseOrder objects, which is the Purchase Order objects.
    /// </summary>
    public PurchaseOrderSearchOptions() { }

    /// <summary>
    /// Gets the API endpoint suffix to use. This should be the base PurchaseOrder endpoint name.
    /// </summary>
    public string? ApiEndpointSuffix { get; init; }
    /// <summary>
    /// Gets the search expression to use, if any (used if non-null]. This should use the strongly-typed Goods Receipt data type.
    /// </summary>
    public ISearchElement<GoodsReceiptSearchFields>? SearchExpression { get; init; }

    /// <summary>
    /// Creates a copy of the PurchaseOrderSearchOptions.
    /// </summary>
    /// <param name="original">The original Purchase Order search options to copy.</param>
    protected PurchaseOrderSearchOptions(PurchaseOrderSearchOptions original)
    {
        // With expressions build their copy through this constructor, so a property not assigned
        // here comes out unset in every copy.
        ApiEndpointSuffix = original.ApiEndpointSuffix;
        // The expression is shared by reference between copy and original, and record equality
        // defers to the expression's own Equals.
        SearchExpression = original.SearchExpression;
    }
}
