/*
 * One line of a credit note: description, quantity, unit price, amounts and tax rate.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Bellerio.ApiClients.MultiUser.Models;

[DataContract]
internal sealed class PurchaseCreditNoteItemDto
{
    [DataMember(Name = "item_id", EmitDefaultValue = false)]
    public string ItemId { get; set; }

    [DataMember(Name = "description", EmitDefaultValue = false)]
    public string Description { get; set; }

    [DataMember(Name = "quantity", EmitDefaultValue = false)]
    public decimal Quantity { get; set; }

    [DataMember(Name = "unit_price", EmitDefaultValue = false)]
    public decimal UnitPrice { get; set; }

    [DataMember(Name = "amount", EmitDefaultValue = false)]
    public decimal Amount { get; set; }

    [DataMember(Name = "tax_amount", EmitDefaultValue = false)]
    public decimal TaxAmount { get; set; }

    /// <summary>
    /// Nullable, so an absent key reads as null. Because null is this type's default, a value of 0
    /// is still written while null is omitted.
    /// </summary>
    [DataMember(Name = "tax_per", EmitDefaultValue = false)]
    public int? TaxPer { get; set; }
}
