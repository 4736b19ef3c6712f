/*
 * Carries one office payment item as a data contract. Each public property is a nullable member
 * whose wire name is fixed by its DataMember attribute. Because EmitDefaultValue = false, a
 * serializer that honours these attributes leaves out any member that is still null. The class has
 * no logic, validation or shared state, so it only holds values for writing or reading.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class InitialisationOfficePaymentItem
{
    [DataMember(Name = "OfficePaymentItemGUID", EmitDefaultValue = false)]
    public Guid? OfficePaymentItemGUID { get; set; }

    [DataMember(Name = "InvoiceItemGUID", EmitDefaultValue = false)]
    public Guid? InvoiceItemGUID { get; set; }

    [DataMember(Name = "TaxCodeGUID", EmitDefaultValue = false)]
    public Guid? TaxCodeGUID { get; set; }

    [DataMember(Name = "SupplierCardGuid", EmitDefaultValue = false)]
    public Guid? SupplierCardGuid { get; set; }

    [DataMember(Name = "PayToAddressee", EmitDefaultValue = false)]
    public string? PayToAddressee { get; set; }

    [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
    public DateTime? TransactionDate { get; set; }

    [DataMember(Name = "TransactionNumber", EmitDefaultValue = false)]
    public string? TransactionNumber { get; set; }

    [DataMember(Name = "BillingDescription", EmitDefaultValue = false)]
    public string? BillingDescription { get; set; }

    /// <summary>
    /// The three amounts are set independently: nothing here derives AmountExTax or AmountTax from
    /// AmountIncTax, or checks that they add up.
    /// </summary>
    [DataMember(Name = "AmountIncTax", EmitDefaultValue = false)]
    public double? AmountIncTax { get; set; }

    [DataMember(Name = "AmountExTax", EmitDefaultValue = false)]
    public double? AmountExTax { get; set; }

    [DataMember(Name = "AmountTax", EmitDefaultValue = false)]
    public double? AmountTax { get; set; }

    [DataMember(Name = "TaxCode", EmitDefaultValue = false)]
    public string? TaxCode { get; set; }

    [DataMember(Name = "RowVers", EmitDefaultValue = false)]
    public long? RowVers { get; set; }

    [DataMember(Name = "AbsSeqNum", EmitDefaultValue = false)]
    public int? AbsSeqNum { get; set; }

    [DataMember(Name = "SeqNum", EmitDefaultValue = false)]
    public int? SeqNum { get; set; }
}
