using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Request to edit a custom parameter
/// </summary>
[ProtoContract]
public sealed class EditCustomParameterRequest : Request
{
    /// <summary>
    /// The custom parameter ID
    /// </summary>
    [ProtoMember(1)]
    public required string ParameterId { get; init; }
    /// <summary>
    /// The custom parameter's current value
    /// </summary>
    [ProtoMember(2)]
    public required string CurrentValue { get; init; }
    /// <summary>
    /// All of the current user configurable parameter values
    /// </summary>
    [ProtoMember(3)]
    public required UserConfigurableParameter[] Parameters { get; init; }
}
