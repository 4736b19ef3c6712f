/*
 * Input for the goods receipt search; the receipt total is a nullable decimal so that a missing
 * total and a zero total differ, unlike the string fields.
 */
namespace PriraTor.Connectors.VelviNix.Financials.Common;

public record GoodsReceiptSearchOptions {
    public string ApiEndpointSuffix { get; set; }
    public string PurchaseOrderNumber { get; init; }
    public string PurchasingSystem { get; init; }
    public decimal? TotalReceiptIncludingBaseAmount { get; init; }
    public string Reference1 { get; init; }
    public string Reference2 { get; init; }
    public LogicalOperators LogicalOperator { get; init; }
}
