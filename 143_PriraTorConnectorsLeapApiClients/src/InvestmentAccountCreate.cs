/*
 * Carries the data for an investment account as a data contract. Besides flat account fields, it
 * nests an InvestmentAccountTransactionCreate and an InvestmentAccountPaymentTypeDetailsCRUD,
 * which serialize as child objects under InvestmentTransaction and PaymentTypeDetails. Every
 * member is nullable, and EmitDefaultValue = false leaves out anything still null, so a caller
 * sets only the fields it needs.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class InvestmentAccountCreate
{
    [DataMember(Name = "BankAccountGUID", EmitDefaultValue = false)]
    public Guid? BankAccountGUID { get; set; }

    [DataMember(Name = "MatterGUID", EmitDefaultValue = false)]
    public Guid? MatterGUID { get; set; }

    [DataMember(Name = "DateOpened", EmitDefaultValue = false)]
    public DateTime? DateOpened { get; set; }

    [DataMember(Name = "DateReceived", EmitDefaultValue = false)]
    public DateTime? DateReceived { get; set; }

    [DataMember(Name = "AccountUsage", EmitDefaultValue = false)]
    public int? AccountUsage { get; set; }

    [DataMember(Name = "BSB", EmitDefaultValue = false)]
    public string? BSB { get; set; }

    [DataMember(Name = "StateCode", EmitDefaultValue = false)]
    public string? StateCode { get; set; }

    [DataMember(Name = "InstituteName", EmitDefaultValue = false)]
    public string? InstituteName { get; set; }

    [DataMember(Name = "AccountNumber", EmitDefaultValue = false)]
    public string? AccountNumber { get; set; }

    [DataMember(Name = "AccountName", EmitDefaultValue = false)]
    public string? AccountName { get; set; }

    [DataMember(Name = "InvestmentTransaction", EmitDefaultValue = false)]
    public InvestmentAccountTransactionCreate? InvestmentTransaction { get; set; }

    [DataMember(Name = "PaymentTypeDetails", EmitDefaultValue = false)]
    public InvestmentAccountPaymentTypeDetailsCRUD? PaymentTypeDetails { get; set; }

    /// <summary>
    /// The two beneficiaries are separate scalar members rather than a list, so this contract has
    /// room for at most two.
    /// </summary>
    [DataMember(Name = "Beneficiary1GUID", EmitDefaultValue = false)]
    public Guid? Beneficiary1GUID { get; set; }

    [DataMember(Name = "Beneficiary2GUID", EmitDefaultValue = false)]
    public Guid? Beneficiary2GUID { get; set; }

    [DataMember(Name = "ExternalURL", EmitDefaultValue = false)]
    public string? ExternalURL { get; set; }

    [DataMember(Name = "ExternalJSON", EmitDefaultValue = false)]
    public string? ExternalJSON { get; set; }

    /// <summary>
    /// A null list is left out entirely, while an empty list is not null and is written as an empty
    /// array. The int? element type also allows null entries inside the list.
    /// </summary>
    [DataMember(Name = "WarningAcknowledgments", EmitDefaultValue = false)]
    public List<int?>? WarningAcknowledgments { get; set; }

    [DataMember(Name = "FunctionGroupId", EmitDefaultValue = false)]
    public Guid? FunctionGroupId { get; set; }
}
