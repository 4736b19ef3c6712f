/*
 * Holds the purchase order search criteria. Every field is optional, and one operator joins the
 * conditions built from them.
 */
namespace PriraTor.Connectors.VelviNix.Financials.Common;

public record PurchaseOrderSearchOptions
{
    /// <summary>
    /// This is the only property that can still be changed after construction, and the mapper never
    /// reads it.
    /// </summary>
    public string? ApiEndpointSuffix { get; set; }

    public string? PurchasingSystem { get; init; }

    public string? PONumber { get; init; }

    public string? POStatus { get; init; }

    public string? SupplierAccountNumber { get; init; }

    public string? Reference1 { get; init; }

    public string? Reference2 { get; init; }

    public string? UserField1 { get; init; }

    public string? UserField2 { get; init; }

    public string? UserField3 { get; init; }

    public LogicalOperators LogicalOperator { get; init; }
}
