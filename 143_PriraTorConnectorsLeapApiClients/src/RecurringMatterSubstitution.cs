/*
 * Holds the client, other side, other side's solicitor and insurer texts of a recurring matter as
 * optional strings.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System.Runtime.Serialization;

[DataContract]
public class RecurringMatterSubstitution
{
    /// <summary>
    /// The property is named _Client, but the serialized key is "client", taken from the DataMember
    /// name.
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
