/*
 * Four text values for the client, the other side, the other side's solicitor and the other side's
 * insurer, under camelCase keys.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class SubstitutionJson
{
    /// <summary>
    /// The property is named _Client but binds to the wire key "client".
    /// </summary>
    [DataMember(Name = "client", EmitDefaultValue = false)]
    public string? _Client { get; set; }

    [DataMember(Name = "otherSide", EmitDefaultValue = false)]
    public string? OtherSide { get; set; }

    [DataMember(Name = "otherSideSolicitor", EmitDefaultValue = false)]
    public string? OtherSideSolicitor { get; set; }

    [DataMember(Name = "otherSideInsurer", EmitDefaultValue = false)]
    public string? OtherSideInsurer { get; set; }
}
