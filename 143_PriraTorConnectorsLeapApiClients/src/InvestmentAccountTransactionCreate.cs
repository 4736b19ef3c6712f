/*
 * Describes the transaction nested inside InvestmentAccountCreate under InvestmentTransaction, as
 * a data contract of nullable members that are left out while null.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class InvestmentAccountTransactionCreate
{
    [DataMember(Name = "InvestTransGUID", EmitDefaultValue = false)]
    public Guid? InvestTransGUID { get; set; }

    [DataMember(Name = "Amount", EmitDefaultValue = false)]
    public double? Amount { get; set; }

    [DataMember(Name = "Payee", EmitDefaultValue = false)]
    public string? Payee { get; set; }

    [DataMember(Name = "Reason", EmitDefaultValue = false)]
    public string? Reason { get; set; }

    [DataMember(Name = "PaymentTypeName", EmitDefaultValue = false)]
    public string? PaymentTypeName { get; set; }

    /// <summary>
    /// PaymentTypeName, PaymentTypeGUID and PaymentTypeID are independent members; nothing here
    /// requires them to agree or requires that only one is set.
    /// </summary>
    [DataMember(Name = "PaymentTypeGUID", EmitDefaultValue = false)]
    public Guid? PaymentTypeGUID { get; set; }

    [DataMember(Name = "PaymentTypeID", EmitDefaultValue = false)]
    public int? PaymentTypeID { get; set; }

    [DataMember(Name = "ExternalJSON", EmitDefaultValue = false)]
    public string? ExternalJSON { get; set; }

    [DataMember(Name = "ExternalURL", EmitDefaultValue = false)]
    public string? ExternalURL { get; set; }

    /// <summary>
    /// InvestmentTransactionCreate uses StaffAuthorisedByGUID and CreatedByStaffGUID, but this
    /// contract carries its staff ids under different wire names, so mappings for these fields
    /// cannot be shared between the two.
    /// </summary>
    [DataMember(Name = "RapidpayCreatedByStaffId", EmitDefaultValue = false)]
    public Guid? RapidpayCreatedByStaffId { get; set; }

    [DataMember(Name = "RapidpayAuthorizedByStaffId", EmitDefaultValue = false)]
    public Guid? RapidpayAuthorizedByStaffId { get; set; }

    [DataMember(Name = "FunctionGroupId", EmitDefaultValue = false)]
    public Guid? FunctionGroupId { get; set; }
}
