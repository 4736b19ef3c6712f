/*
 * Describes a special fee entry as a data contract of nullable members; each is written under the
 * name in its DataMember attribute and left out while null.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class InitialisationSpecialFee
{
    [DataMember(Name = "Name", EmitDefaultValue = false)]
    public string? Name { get; set; }

    [DataMember(Name = "StaffName", EmitDefaultValue = false)]
    public string? StaffName { get; set; }

    [DataMember(Name = "Initials", EmitDefaultValue = false)]
    public string? Initials { get; set; }

    [DataMember(Name = "TaskCode", EmitDefaultValue = false)]
    public string? TaskCode { get; set; }

    [DataMember(Name = "Rate", EmitDefaultValue = false)]
    public double? Rate { get; set; }

    [DataMember(Name = "RateID", EmitDefaultValue = false)]
    public int? RateID { get; set; }

    /// <summary>
    /// Deleted is an int? here rather than a bool, so 0 is a real value that gets serialized; only
    /// null is skipped.
    /// </summary>
    [DataMember(Name = "Deleted", EmitDefaultValue = false)]
    public int? Deleted { get; set; }

    /// <summary>
    /// The wire name is RowVers, not RowVersion, and it must stay exactly as written for the member
    /// to bind when read.
    /// </summary>
    [DataMember(Name = "RowVers", EmitDefaultValue = false)]
    public long? RowVers { get; set; }

    [DataMember(Name = "RateType", EmitDefaultValue = false)]
    public string? RateType { get; set; }

    [DataMember(Name = "SpecialFeeId", EmitDefaultValue = false)]
    public Guid? SpecialFeeId { get; set; }

    [DataMember(Name = "StaffId", EmitDefaultValue = false)]
    public Guid? StaffId { get; set; }

    [DataMember(Name = "TaskCodeId", EmitDefaultValue = false)]
    public Guid? TaskCodeId { get; set; }

    [DataMember(Name = "SpecialFeeMatterCardId", EmitDefaultValue = false)]
    public Guid? SpecialFeeMatterCardId { get; set; }
}
