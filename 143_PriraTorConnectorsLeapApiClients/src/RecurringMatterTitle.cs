/*
 * Holds the client and other party title texts of a recurring matter, each with default, prefix
 * and suffix flags.
 */
namespace PriraTor.Connectors.Leap.ApiClients.Models;

using System.Runtime.Serialization;

[DataContract]
public class RecurringMatterTitle
{
    /// <summary>
    /// The property _Client is written under the key "client".
    /// </summary>
    [DataMember(Name = "client", EmitDefaultValue = false)]
    public string? _Client { get; set; }

    [DataMember(Name = "other", EmitDefaultValue = false)]
    public string? Other { get; set; }

    /// <summary>
    /// Each flag is a bool?, so false is still sent and only an unset flag is omitted.
    /// </summary>
    [DataMember(Name = "clientDefault", EmitDefaultValue = false)]
    public bool? ClientDefault { get; set; }

    [DataMember(Name = "clientPrefix", EmitDefaultValue = false)]
    public bool? ClientPrefix { get; set; }

    [DataMember(Name = "clientSuffix", EmitDefaultValue = false)]
    public bool? ClientSuffix { get; set; }

    [DataMember(Name = "otherDefault", EmitDefaultValue = false)]
    public bool? OtherDefault { get; set; }

    [DataMember(Name = "otherPrefix", EmitDefaultValue = false)]
    public bool? OtherPrefix { get; set; }

    [DataMember(Name = "otherSuffix", EmitDefaultValue = false)]
    public bool? OtherSuffix { get; set; }
}
