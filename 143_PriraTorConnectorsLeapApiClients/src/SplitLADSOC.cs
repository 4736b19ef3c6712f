/*
 * A split entry identified by GUID, with a rate and an amount held as doubles, all under camelCase
 * keys and dropped from the output when null.
 */
using System.Runtime.Serialization;

namespace PriraTor.Connectors.Leap.ApiClients.Models;

[DataContract]
public class SplitLADSOC
{
    [DataMember(Name = "splitGuid", EmitDefaultValue = false)]
    public Guid? SplitGuid { get; set; }

    [DataMember(Name = "splitRate", EmitDefaultValue = false)]
    public double? SplitRate { get; set; }

    [DataMember(Name = "splitAmount", EmitDefaultValue = false)]
    public double? SplitAmount { get; set; }
}
