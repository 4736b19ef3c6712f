using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace VelviNix.FinancialsApis.SearchOptions;

/// <summary>
/// Class that defines search options for searching the GoodsReceiving objects, which is the Purchase Order Goods Receiving component. 
/// </summary>
public record GoodsReceiptSearchOptions
{
    /// <summary>
    /// Record that defines search options for searching the GoodsReceiving objects, which is the Purchase Order Goods Receiving component.
    /// </summary>
    public GoodsReceiptSearchOptions() { }

    /// <summary>
    /// Gets the API endpoint suffix to use. This should be the base Goods Receipt endpoint name.
    /// </summary>
    public string? ApiEndpointSuffix { get; init; }
    /// <summary>
    /// Gets the search expression to use, if any (used if non-null]. This should use the strongly-typed Goods Receipt data type.
    /// </summary>
    public ISearchElement<GoodsReceiptSearchFields>? SearchExpression { get; init; }

    /// <summary>
    /// Creates a copy of the GoodsReceiptSearchOptions.
    /// </summary>
    /// <param name="original">The original goods receipt search options to copy.</param>
    protected GoodsReceiptSearchOptions(GoodsReceiptSearchOptions original)
    {
        // With expressions use this constructor, so any property added later must also be copied
        // here, or the copies silently drop its value.
        ApiEndpointSuffix = original.ApiEndpointSuffix;
        // The expression reference is shared with the original, not cloned, and record equality
        // compares it through the expression's own Equals.
        SearchExpression = original.SearchExpression;
    }
}
