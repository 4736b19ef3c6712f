/*
 * Carries a single investment transaction as a data contract, linked to a matter and a bank
 * account through MatterGUID and BankAccountGUID. It shares many member names with
 * InvestmentAccountTransactionCreate but adds date, numbering, type, reconciliation and staff
 * fields. It reuses InvestmentAccountPaymentTypeDetailsCRUD for PaymentTypeDetails. All members
 * are nullable, so EmitDefaultValue = false drops every member left null when the object is
 * serialized.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class InvestmentTransactionCreate
{
    [DataMember(Name = "MatterGUID", EmitDefaultValue = false)]
    public Guid? MatterGUID { get; set; }

    [DataMember(Name = "InvestTransGUID", EmitDefaultValue = false)]
    public Guid? InvestTransGUID { get; set; }

    [DataMember(Name = "BankAccountGUID", EmitDefaultValue = false)]
    public Guid? BankAccountGUID { get; set; }

    [DataMember(Name = "EntryDate", EmitDefaultValue = false)]
    public DateTime? EntryDate { get; set; }

    [DataMember(Name = "TransactionDate", EmitDefaultValue = false)]
    public DateTime? TransactionDate { get; set; }

    /// <summary>
    /// TransactionNumber and TransactionNumberAuto are separate members, and the class does not
    /// check that they agree; a caller can set both, either or neither.
    /// </summary>
    [DataMember(Name = "TransactionNumber", EmitDefaultValue = false)]
    public string? TransactionNumber { get; set; }

    [DataMember(Name = "TransactionNumberAuto", EmitDefaultValue = false)]
    public bool? TransactionNumberAuto { get; set; }

    [DataMember(Name = "TransactionTypeID", EmitDefaultValue = false)]
    public int? TransactionTypeID { get; set; }

    [DataMember(Name = "Amount", EmitDefaultValue = false)]
    public double? Amount { get; set; }

    [DataMember(Name = "Payee", EmitDefaultValue = false)]
    public string? Payee { get; set; }

    [DataMember(Name = "Reason", EmitDefaultValue = false)]
    public string? Reason { get; set; }

    [DataMember(Name = "PaymentTypeName", EmitDefaultValue = false)]
    public string? PaymentTypeName { get; set; }

    [DataMember(Name = "PaymentTypeGUID", EmitDefaultValue = false)]
    public Guid? PaymentTypeGUID { get; set; }

    [DataMember(Name = "PaymentTypeID", EmitDefaultValue = false)]
    public int? PaymentTypeID { get; set; }

    /// <summary>
    /// Reconciled is an int? rather than a bool?, so any integer can be sent; 0 is emitted because
    /// only null is the default for this type.
    /// </summary>
    [DataMember(Name = "Reconciled", EmitDefaultValue = false)]
    public int? Reconciled { get; set; }

    [DataMember(Name = "StaffAuthorisedByGUID", EmitDefaultValue = false)]
    public Guid? StaffAuthorisedByGUID { get; set; }

    [DataMember(Name = "CreatedByStaffGUID", EmitDefaultValue = false)]
    public Guid? CreatedByStaffGUID { get; set; }

    [DataMember(Name = "PaymentTypeDetails", EmitDefaultValue = false)]
    public InvestmentAccountPaymentTypeDetailsCRUD? PaymentTypeDetails { get; set; }

    [DataMember(Name = "ExternalURL", EmitDefaultValue = false)]
    public string? ExternalURL { get; set; }

    [DataMember(Name = "ExternalJSON", EmitDefaultValue = false)]
    public string? ExternalJSON { get; set; }

    /// <summary>
    /// An empty list is still written as an empty array, while a null list is left out.
    /// </summary>
    [DataMember(Name = "WarningAcknowledgments", EmitDefaultValue = false)]
    public List<int?>? WarningAcknowledgments { get; set; }

    [DataMember(Name = "FunctionGroupId", EmitDefaultValue = false)]
    public Guid? FunctionGroupId { get; set; }
}
