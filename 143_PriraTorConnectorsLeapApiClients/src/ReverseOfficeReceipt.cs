/*
 * Data contract for reversing an office receipt. It names the receipt by GUID and row version,
 * carries its payment type, bank account, transaction and amount details, and nests one
 * ReverseOfficeReceiptItem per applied line. Wire keys are PascalCase and match the property
 * names, and any member left null is dropped from the output.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class ReverseOfficeReceipt
{
    [DataMember(Name = "OfficeReceiptGUID", EmitDefaultValue = false)]
    public Guid? OfficeReceiptGUID { get; set; }

    [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
    public long? RowVersion { get; set; }

    [DataMember(Name = "PaymentTypeDetails", EmitDefaultValue = false)]
    public PaymentTypeDetail? PaymentTypeDetails { get; set; }

    [DataMember(Name = "ReceivedFrom", EmitDefaultValue = false)]
    public string? ReceivedFrom { get; set; }

    [DataMember(Name = "MailTo", EmitDefaultValue = false)]
    public string? MailTo { get; set; }

    [DataMember(Name = "BankAccountGUID", EmitDefaultValue = false)]
    public Guid? BankAccountGUID { get; set; }

    [DataMember(Name = "TransactionNumber", EmitDefaultValue = false)]
    public string? TransactionNumber { get; set; }

    [DataMember(Name = "AutoNumber", EmitDefaultValue = false)]
    public int? AutoNumber { get; set; }

    [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
    public DateTime? TransactionDate { get; set; }

    [DataMember(Name = "PaymentTypeName", EmitDefaultValue = false)]
    public string? PaymentTypeName { get; set; }

    [DataMember(Name = "PaymentTypeId", EmitDefaultValue = false)]
    public int? PaymentTypeId { get; set; }

    [DataMember(Name = "PaymentTypeGUID", EmitDefaultValue = false)]
    public Guid? PaymentTypeGUID { get; set; }

    /// <summary>
    /// ReversedOrReversal and NeedsBanking are int? rather than bool, so a value of 0 is still sent
    /// and only null leaves the key out.
    /// </summary>
    [DataMember(Name = "ReversedOrReversal", EmitDefaultValue = false)]
    public int? ReversedOrReversal { get; set; }

    [DataMember(Name = "Memo", EmitDefaultValue = false)]
    public string? Memo { get; set; }

    [DataMember(Name = "NeedsBanking", EmitDefaultValue = false)]
    public int? NeedsBanking { get; set; }

    [DataMember(Name = "ReverseeGUID", EmitDefaultValue = false)]
    public Guid? ReverseeGUID { get; set; }

    [DataMember(Name = "Amount", EmitDefaultValue = false)]
    public double? Amount { get; set; }

    [DataMember(Name = "TrustToOfficeTrustpayGUID", EmitDefaultValue = false)]
    public Guid? TrustToOfficeTrustpayGUID { get; set; }

    /// <summary>
    /// The list is omitted when null, but an empty list is written as an empty array.
    /// </summary>
    [DataMember(Name = "OfficeReceiptItem", EmitDefaultValue = false)]
    public List<ReverseOfficeReceiptItem>? OfficeReceiptItem { get; set; }

    /// <summary>
    /// EmitDefaultValue applies to the list as a whole, so null elements inside it are still
    /// written.
    /// </summary>
    [DataMember(Name = "WarningAcknowledgments", EmitDefaultValue = false)]
    public List<int?>? WarningAcknowledgments { get; set; }
}
