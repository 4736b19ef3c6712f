/*
 * One debtor card's share of a split invoice, keyed by card and invoice GUIDs. It holds the split
 * amount with its ex-tax and tax parts, the balance due and the card address.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class SplitDebtorCardLADSO
{
    [DataMember(Name = "CardId", EmitDefaultValue = false)]
    public Guid? CardId { get; set; }

    [DataMember(Name = "InvoiceId", EmitDefaultValue = false)]
    public Guid? InvoiceId { get; set; }

    [DataMember(Name = "SplitAmount", EmitDefaultValue = false)]
    public double? SplitAmount { get; set; }

    [DataMember(Name = "SplitAmountExTax", EmitDefaultValue = false)]
    public double? SplitAmountExTax { get; set; }

    [DataMember(Name = "SplitTax", EmitDefaultValue = false)]
    public double? SplitTax { get; set; }

    [DataMember(Name = "BalanceDue", EmitDefaultValue = false)]
    public double? BalanceDue { get; set; }

    [DataMember(Name = "CardAddress", EmitDefaultValue = false)]
    public string? CardAddress { get; set; }

    /// <summary>
    /// BTIRef and BTI_Ref are separate members with different wire keys and types, a string and a
    /// long; setting one does not set the other.
    /// </summary>
    [DataMember(Name = "BTIRef", EmitDefaultValue = false)]
    public string? BTIRef { get; set; }

    [DataMember(Name = "BTI_Ref", EmitDefaultValue = false)]
    public long? BTI_Ref { get; set; }
}
