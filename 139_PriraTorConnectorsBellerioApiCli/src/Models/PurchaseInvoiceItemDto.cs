/*
 * Binds one line of a purchase invoice's items array. PurchaseInvoiceDetailsMapper turns each one
 * into a PurchaseInvoiceItem.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Models;

[DataContract]
internal sealed class PurchaseInvoiceItemDto
{
    [DataMember(Name = "item_id", EmitDefaultValue = false)]
    public string? ItemId { get; set; } = null!;

    [DataMember(Name = "description", EmitDefaultValue = false)]
    public string? Description { get; set; } = null!;

    [DataMember(Name = "quantity", EmitDefaultValue = false)]
    public decimal Quantity { get; set; }

    [DataMember(Name = "unit_price", EmitDefaultValue = false)]
    public decimal UnitPrice { get; set; }

    [DataMember(Name = "amount", EmitDefaultValue = false)]
    public decimal Amount { get; set; }

    [DataMember(Name =   "tax_amount", EmitDefaultValue = false)]
    public decimal TaxAmount { get; set; }

    /// <summary>
    /// This is the only nullable number on the line, so an absent tax_per stays null instead of
    /// reading as 0.
    /// </summary>
    [DataMember(Name =   "tax_per", EmitDefaultValue = false)]
    public int? TaxPer { get; set; }
}
