using VelviNix.FinancialsApis.Search;
using VelviNix.FinancialsApis.Search.SearchFields;

namespace VelviNix.FinancialsApis.SearchOptions;

/// <summary>
/// Class that defines search options for searching the GoodsReceiving CI objects, which is the Purchase Order Goods Receiving CI component. 
/// </summary>
public record GoodsReceiptSearchOptionsCI
{
    /// <summary>
    /// Record that defines search options for searching the GoodsReceiving CI objects, which is the Purchase Order Goods Receiving CI component.
    /// </summary>
    public GoodsReceiptSearchOptionsCI() { }

    /// <summary>
    /// Gets the API endpoint suffix to use. This should be the base Goods Receipt CI endpoint name.
    /// </summary>
    public string? ApiEndpointSuffix { get; init; }
    /// <summary>
    /// Gets the search expression to use, if any (used if non-null]. This should use the strongly-typed Goods Receipt data type.
    /// </summary>
    public ISearchElement<GoodsReceiptSearchFields>? SearchExpression { get; init; }

    /// <summary>
    /// Creates a copy of the GoodsReceiptSearchOptionsCI.
    /// </summary>
    /// <param name="original">The original goods receipt search options to copy.</param>
    protected GoodsReceiptSearchOptionsCI(GoodsReceiptSearchOptionsCI original)
    {
        // A with expression on this record calls this constructor, so every property must be
        // assigned here or its value is lost in the copy.
        ApiEndpointSuffix = original.ApiEndpointSuffix;
        // Copy and original hold the same expression object, and equality of two option sets
        // depends on that object's own Equals.
        SearchExpression = original.SearchExpression;
    }
}
