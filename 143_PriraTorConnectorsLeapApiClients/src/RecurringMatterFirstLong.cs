/*
 * Pairs a long description value with a nullable trust flag, nested under
 * RecurringMatterDescription.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System.Runtime.Serialization;

[DataContract]
public class RecurringMatterFirstLong
{
    [DataMember(Name = "canTrust", EmitDefaultValue = false)]
    public bool? CanTrust { get; set; }

    [DataMember(Name = "value", EmitDefaultValue = false)]
    public string? Value { get; set; }
}
