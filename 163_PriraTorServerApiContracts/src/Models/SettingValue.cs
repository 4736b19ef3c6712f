using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <param name="Id">Specifies which Id the value should be applied to.</param>
/// <param name="Value">The string value to apply.</param>
[DataContract]
public sealed class SettingValue
{
    /// <summary>
    /// IsRequired makes both keys mandatory in the payload, but Value may still arrive as null.
    /// </summary>
    [DataMember(Name = "id", IsRequired = true)]
    public required string Id { get; init; }

    [DataMember(Name = "value", IsRequired = true)]
    public string? Value { get; init; }
}
