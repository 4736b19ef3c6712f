/*
 * Staff member profile with name parts, initials, email, a staff id, a nested LegalAid object, six
 * numbered rate slots and an integer status, all under camelCase keys.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class Staff
{
    [DataMember(Name = "email", EmitDefaultValue = false)]
    public string? Email { get; set; }

    [DataMember(Name = "firstName", EmitDefaultValue = false)]
    public string? FirstName { get; set; }

    [DataMember(Name = "lastName", EmitDefaultValue = false)]
    public string? LastName { get; set; }

    [DataMember(Name = "middleName", EmitDefaultValue = false)]
    public string? MiddleName { get; set; }

    [DataMember(Name = "initials", EmitDefaultValue = false)]
    public string? Initials { get; set; }

    [DataMember(Name = "staffId", EmitDefaultValue = false)]
    public string? StaffId { get; set; }

    /// <summary>
    /// The nested object is omitted as a whole when null; when present, its own members follow the
    /// LegalAid contract.
    /// </summary>
    [DataMember(Name = "legalAid", EmitDefaultValue = false)]
    public LegalAid? LegalAid { get; set; }

    /// <summary>
    /// Rate1 to Rate6 are six independent double? values; a rate of 0 is written, and only a null
    /// rate is left out.
    /// </summary>
    [DataMember(Name = "rate1", EmitDefaultValue = false)]
    public double? Rate1 { get; set; }

    [DataMember(Name = "rate2", EmitDefaultValue = false)]
    public double? Rate2 { get; set; }

    [DataMember(Name = "rate3", EmitDefaultValue = false)]
    public double? Rate3 { get; set; }

    [DataMember(Name = "rate4", EmitDefaultValue = false)]
    public double? Rate4 { get; set; }

    [DataMember(Name = "rate5", EmitDefaultValue = false)]
    public double? Rate5 { get; set; }

    [DataMember(Name = "rate6", EmitDefaultValue = false)]
    public double? Rate6 { get; set; }

    [DataMember(Name = "status", EmitDefaultValue = false)]
    public int? Status { get; set; }
}
