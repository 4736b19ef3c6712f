/*
 * Holds one tax code as a data contract of nullable members, including an optional list of
 * TaxCodeSplitLADS entries, and leaves out any member that is still null when serialized.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class InitialisationTaxCode
{
    [DataMember(Name = "TaxCodeGUID", EmitDefaultValue = false)]
    public Guid? TaxCodeGUID { get; set; }

    [DataMember(Name = "RatePercent", EmitDefaultValue = false)]
    public double? RatePercent { get; set; }

    [DataMember(Name = "TaxCodeDescription", EmitDefaultValue = false)]
    public string? TaxCodeDescription { get; set; }

    [DataMember(Name = "TaxCodeName", EmitDefaultValue = false)]
    public string? TaxCodeName { get; set; }

    /// <summary>
    /// Deleted is a bool? in this contract, unlike the int? Deleted used by the special fee and
    /// task code fee contracts; false is still emitted because only null counts as the default.
    /// </summary>
    [DataMember(Name = "Deleted", EmitDefaultValue = false)]
    public bool? Deleted { get; set; }

    [DataMember(Name = "GlTaxCode", EmitDefaultValue = false)]
    public string? GlTaxCode { get; set; }

    [DataMember(Name = "RowVersion", EmitDefaultValue = false)]
    public long? RowVersion { get; set; }

    [DataMember(Name = "TaxCodeSplits", EmitDefaultValue = false)]
    public List<TaxCodeSplitLADS>? TaxCodeSplits { get; set; }

    [DataMember(Name = "IsGroupTaxCode", EmitDefaultValue = false)]
    public bool? IsGroupTaxCode { get; set; }

    [DataMember(Name = "IsTaxCodeUsable", EmitDefaultValue = false)]
    public bool? IsTaxCodeUsable { get; set; }
}
