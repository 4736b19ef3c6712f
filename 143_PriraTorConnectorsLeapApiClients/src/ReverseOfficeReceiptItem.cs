/*
 * One line of an office receipt reversal. It links an invoice and a matter by GUID and carries the
 * amount applied, a credit memo and the reversee GUID. It also holds two separate long? version
 * values: RowVersion for the item and InvoiceRowVersion for the invoice.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class ReverseOfficeReceiptItem
{
    [DataMember(Name = "OfficeReceiptItemGUID", EmitDefaultValue = false)]
    public Guid? OfficeReceiptItemGUID { get; set; }

    /// <summary>
    /// InvoiceApply is a double?, so an amount of 0 is still written and only null is dropped.
    /// </summary>
    [DataMember(Name = "InvoiceApply", EmitDefaultValue = false)]
    public double? InvoiceApply { get; set; }

    [DataMember(Name = "InvoiceGUID", EmitDefaultValue = false)]
    public Guid? InvoiceGUID { get; set; }

    [DataMember(Name = "MatterGUID", EmitDefaultValue = false)]
    public Guid? MatterGUID { get; set; }

    [DataMember(Name = "CreditMemo", EmitDefaultValue = false)]
    public string? CreditMemo { get; set; }

    [DataMember(Name = "ReverseeGUID", EmitDefaultValue = false)]
    public Guid? ReverseeGUID { get; set; }

    [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
    public long? RowVersion { get; set; }

    [DataMember(Name = "InvoiceRowVersion", EmitDefaultValue = false)]
    public long? InvoiceRowVersion { get; set; }
}
