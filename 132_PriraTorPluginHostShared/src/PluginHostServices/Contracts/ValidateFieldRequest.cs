using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Request to validate a custom field
/// </summary>
[ProtoContract]
public sealed class ValidateFieldRequest : Request
{
    /// <summary>
    /// A copy of the custom field's field parameters
    /// </summary>
    [ProtoMember(1)]
    public required UserConfigurableParameter[] FieldParameters { get; init; }
    /// <summary>
    /// The current display values
    /// </summary>
    [ProtoMember(2)]
    public required string[] DisplayValues { get; init; }
    /// <summary>
    /// The current hidden values
    /// </summary>
    [ProtoMember(3)]
    public required string[] HiddenValues { get; init; }
}
