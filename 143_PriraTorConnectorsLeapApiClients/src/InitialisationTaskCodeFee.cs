/*
 * Models a task code fee as a data contract whose nullable members are written under their
 * DataMember names and dropped while null; the class has no behaviour of its own.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class InitialisationTaskCodeFee
{
    [DataMember(Name = "TaskCodeGUID", EmitDefaultValue = false)]
    public Guid? TaskCodeGUID { get; set; }

    [DataMember(Name = "TaxCodeGUID", EmitDefaultValue = false)]
    public Guid? TaxCodeGUID { get; set; }

    [DataMember(Name = "NameFileAs", EmitDefaultValue = false)]
    public string? NameFileAs { get; set; }

    [DataMember(Name = "BillingDescription", EmitDefaultValue = false)]
    public string? BillingDescription { get; set; }

    [DataMember(Name = "GroupOnInvoice", EmitDefaultValue = false)]
    public int? GroupOnInvoice { get; set; }

    [DataMember(Name = "Deleted", EmitDefaultValue = false)]
    public int? Deleted { get; set; }

    [DataMember(Name = "AmountRate", EmitDefaultValue = false)]
    public double? AmountRate { get; set; }

    [DataMember(Name = "IncTax", EmitDefaultValue = false)]
    public int? IncTax { get; set; }

    [DataMember(Name = "RateID", EmitDefaultValue = false)]
    public int? RateID { get; set; }

    [DataMember(Name = "Timed", EmitDefaultValue = false)]
    public int? Timed { get; set; }

    /// <summary>
    /// CalculationMode and CalculationScript are plain strings; nothing in this class reads, checks
    /// or runs the script text.
    /// </summary>
    [DataMember(Name = "CalculationMode", EmitDefaultValue = false)]
    public string? CalculationMode { get; set; }

    [DataMember(Name = "CalculationScript", EmitDefaultValue = false)]
    public string? CalculationScript { get; set; }

    [DataMember(Name = "RowVers", EmitDefaultValue = false)]
    public long? RowVers { get; set; }

    /// <summary>
    /// The wire name Billing_Mode differs from the property name BillingMode, so serialized data
    /// must use the underscored name for the value to bind; renaming either side breaks the
    /// mapping.
    /// </summary>
    [DataMember(Name = "Billing_Mode", EmitDefaultValue = false)]
    public int? BillingMode { get; set; }
}
