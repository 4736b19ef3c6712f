/*
 * Input for the goods receipt CI search; ApiEndpointSuffix can still be set after construction,
 * while the search values are init-only.
 */
namespace PriraTor.Connectors.VelviNix.Financials.Common;

public record GoodsReceiptCISearchOptions {
    public string ApiEndpointSuffix { get; set; }
    public string PurchaseOrderNumber { get; init; }
    public string LocationCode { get; init; }
    public string TotalReceiptAmount { get; init; }
    public string BackOrderNumber { get; init; }
    public LogicalOperators LogicalOperator { get; init; }
}
