/*
 * Carries payment type details as a data contract. It is reused as the PaymentTypeDetails child of
 * both InvestmentAccountCreate and InvestmentTransactionCreate, so changing a member here changes
 * both payloads.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class InvestmentAccountPaymentTypeDetailsCRUD
{
    /// <summary>
    /// Matches InitialisationPaymentTypeDetail member for member, except that it has no RowVersion.
    /// </summary>
    [DataMember(Name = "PaymentTypeDetailsGUID", EmitDefaultValue = false)]
    public Guid? PaymentTypeDetailsGUID { get; set; }

    [DataMember(Name = "Addressee", EmitDefaultValue = false)]
    public string? Addressee { get; set; }

    [DataMember(Name = "BSB", EmitDefaultValue = false)]
    public string? BSB { get; set; }

    [DataMember(Name = "AccountNumber", EmitDefaultValue = false)]
    public string? AccountNumber { get; set; }

    [DataMember(Name = "AccountName", EmitDefaultValue = false)]
    public string? AccountName { get; set; }

    [DataMember(Name = "Drawer", EmitDefaultValue = false)]
    public string? Drawer { get; set; }

    [DataMember(Name = "ChequeNumber", EmitDefaultValue = false)]
    public string? ChequeNumber { get; set; }

    [DataMember(Name = "AuthorisationNumber", EmitDefaultValue = false)]
    public string? AuthorisationNumber { get; set; }

    [DataMember(Name = "ExpiryDate", EmitDefaultValue = false)]
    public DateTime? ExpiryDate { get; set; }

    /// <summary>
    /// Notes and Coins are double? values; each is written whenever it is set, including 0, and
    /// left out only when null.
    /// </summary>
    [DataMember(Name = "Notes", EmitDefaultValue = false)]
    public double? Notes { get; set; }

    [DataMember(Name = "Coins", EmitDefaultValue = false)]
    public double? Coins { get; set; }

    /// <summary>
    /// Memo, BillerCode and BillerReference are free strings with no format check in this class.
    /// </summary>
    [DataMember(Name = "Memo", EmitDefaultValue = false)]
    public string? Memo { get; set; }

    [DataMember(Name = "BillerCode", EmitDefaultValue = false)]
    public string? BillerCode { get; set; }

    [DataMember(Name = "BillerReference", EmitDefaultValue = false)]
    public string? BillerReference { get; set; }
}
