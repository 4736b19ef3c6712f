/*
 * Represents a task code cost recovery setting as a data contract; all members are nullable and
 * are left out while null, so a partly filled object writes only what was set.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class InitialisationTaskCodeCostRecovery
{
    [DataMember(Name = "TaskCodeGUID", EmitDefaultValue = false)]
    public Guid? TaskCodeGUID { get; set; }

    [DataMember(Name = "PurchaseSupplierCardGUID", EmitDefaultValue = false)]
    public Guid? PurchaseSupplierCardGUID { get; set; }

    [DataMember(Name = "TaxCodeGUID", EmitDefaultValue = false)]
    public Guid? TaxCodeGUID { get; set; }

    [DataMember(Name = "PurchaseMode", EmitDefaultValue = false)]
    public string? PurchaseMode { get; set; }

    [DataMember(Name = "NameFileAs", EmitDefaultValue = false)]
    public string? NameFileAs { get; set; }

    [DataMember(Name = "BillingDescription", EmitDefaultValue = false)]
    public string? BillingDescription { get; set; }

    [DataMember(Name = "AmountEach", EmitDefaultValue = false)]
    public double? AmountEach { get; set; }

    /// <summary>
    /// IncTax and GroupOnInvoice are int? flags rather than bool?, and nothing here limits them to
    /// 0 or 1.
    /// </summary>
    [DataMember(Name = "IncTax", EmitDefaultValue = false)]
    public int? IncTax { get; set; }

    [DataMember(Name = "GroupOnInvoice", EmitDefaultValue = false)]
    public int? GroupOnInvoice { get; set; }

    /// <summary>
    /// Serialized as RowVersion, unlike the RowVers name used by the task code fee and special fee
    /// contracts.
    /// </summary>
    [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
    public long? RowVersion { get; set; }
}
