/*
 * Holds one office receipt summary as a data contract, so a serializer that reads DataContract and
 * DataMember attributes maps each property to the wire key given in Name. Every member is either
 * nullable or a reference type, and EmitDefaultValue is false on each. That means an unset member
 * is left out of the output rather than written as null.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models
{
  [DataContract]
  public class OfficeReceiptSummary
  {
    /// <summary>
    /// Because the type is Guid? and not Guid, Guid.Empty is still written; only a null id is
    /// omitted.
    /// </summary>
    [DataMember(Name = "FirmId", EmitDefaultValue = false)]
    public Guid? FirmId { get; set; }

    [DataMember(Name = "ReceiptId", EmitDefaultValue = false)]
    public Guid? ReceiptId { get; set; }

    [DataMember(Name = "TransactionNumber", EmitDefaultValue = false)]
    public string TransactionNumber { get; set; }

    [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
    public DateTime? TransactionDate { get; set; }

    [DataMember(Name = "InvoiceId", EmitDefaultValue = false)]
    public Guid? InvoiceId { get; set; }

    [DataMember(Name = "InvoiceNumber", EmitDefaultValue = false)]
    public string InvoiceNumber { get; set; }

    [DataMember(Name = "BankAccountId", EmitDefaultValue = false)]
    public Guid? BankAccountId { get; set; }

    [DataMember(Name = "BankAccount", EmitDefaultValue = false)]
    public string BankAccount { get; set; }

    [DataMember(Name = "MatterNumber", EmitDefaultValue = false)]
    public string MatterNumber { get; set; }

    [DataMember(Name = "ReceivedFrom", EmitDefaultValue = false)]
    public string ReceivedFrom { get; set; }

    [DataMember(Name = "ClientName", EmitDefaultValue = false)]
    public string ClientName { get; set; }

    [DataMember(Name = "DebtorAddress", EmitDefaultValue = false)]
    public string DebtorAddress { get; set; }

    /// <summary>
    /// PaymentTypeId and PaymentType are set independently, and the class does not keep the id and
    /// the text in step.
    /// </summary>
    [DataMember(Name = "PaymentTypeId", EmitDefaultValue = false)]
    public int? PaymentTypeId { get; set; }

    [DataMember(Name = "PaymentType", EmitDefaultValue = false)]
    public string PaymentType { get; set; }

    [DataMember(Name = "Memo", EmitDefaultValue = false)]
    public string Memo { get; set; }

    [DataMember(Name = "NeedsBanking", EmitDefaultValue = false)]
    public bool? NeedsBanking { get; set; }

    /// <summary>
    /// The three amounts are separate doubles with no check between them. Nothing here makes
    /// AmountExTax plus AmountTax equal AmountIncTax, so callers must keep them consistent.
    /// </summary>
    [DataMember(Name = "AmountTax", EmitDefaultValue = false)]
    public double? AmountTax { get; set; }

    [DataMember(Name = "AmountExTax", EmitDefaultValue = false)]
    public double? AmountExTax { get; set; }

    [DataMember(Name = "AmountIncTax", EmitDefaultValue = false)]
    public double? AmountIncTax { get; set; }

    [DataMember(Name = "ReversedOrReversal", EmitDefaultValue = false)]
    public bool? ReversedOrReversal { get; set; }

    [DataMember(Name = "ReversalId", EmitDefaultValue = false)]
    public Guid? ReversalId { get; set; }

    [DataMember(Name = "ReversedDate", EmitDefaultValue = false)]
    public DateTime? ReversedDate { get; set; }

    [DataMember(Name = "CreatedByStaffId", EmitDefaultValue = false)]
    public Guid? CreatedByStaffId { get; set; }

    [DataMember(Name = "AbsSeqNumber", EmitDefaultValue = false)]
    public int? AbsSeqNumber { get; set; }
  }

}
