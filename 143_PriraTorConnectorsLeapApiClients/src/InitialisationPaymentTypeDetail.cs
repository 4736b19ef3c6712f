/*
 * Holds the payment type details of an initialisation record as a data contract; every member is
 * nullable and is left out of the output while null because of EmitDefaultValue = false.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class InitialisationPaymentTypeDetail
{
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
    /// Notes and Coins are numeric (double?) here, not text. The default of a nullable type is
    /// null, so a value of 0 is still written and only an unset value is dropped.
    /// </summary>
    [DataMember(Name = "Notes", EmitDefaultValue = false)]
    public double? Notes { get; set; }

    [DataMember(Name = "Coins", EmitDefaultValue = false)]
    public double? Coins { get; set; }

    [DataMember(Name = "Memo", EmitDefaultValue = false)]
    public string? Memo { get; set; }

    [DataMember(Name = "BillerCode", EmitDefaultValue = false)]
    public string? BillerCode { get; set; }

    [DataMember(Name = "BillerReference", EmitDefaultValue = false)]
    public string? BillerReference { get; set; }

    /// <summary>
    /// RowVersion is the one member this class has beyond the fourteen it shares, by name and type,
    /// with InvestmentAccountPaymentTypeDetailsCRUD.
    /// </summary>
    [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
    public long? RowVersion { get; set; }
}
