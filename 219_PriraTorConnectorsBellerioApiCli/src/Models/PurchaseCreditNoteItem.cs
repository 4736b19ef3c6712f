/*
 * Holds the line's fields as plain settable properties: identifiers, texts, decimal quantity,
 * price and amounts, tax details and item references. Nothing is computed or checked, so Amount
 * and TaxAmount are not derived from Quantity, UnitPrice or TaxPer.
 */
namespace PriraTor.Connectors.Bellerio.ApiClients.Models;

/// <summary>
/// One line of a purchase credit note.
/// </summary>
public sealed class PurchaseCreditNoteItem
{
    public string? ItemId { get; set; }

    public string? LineId { get; set; }

    public string? Name { get; set; }

    public string? Description { get; set; }

    public decimal Quantity { get; set; }

    public decimal UnitPrice { get; set; }

    public decimal Amount { get; set; }

    public decimal TaxAmount { get; set; }

    public int? TaxPer { get; set; }

    public string? TaxCode { get; set; }

    public string? UnitCode { get; set; }

    public string? OrderLineReference { get; set; }

    public string? BuyersItemIdentification { get; set; }

    public string? SellersItemIdentification { get; set; }

    public string? StandardItemIdentification { get; set; }
}
