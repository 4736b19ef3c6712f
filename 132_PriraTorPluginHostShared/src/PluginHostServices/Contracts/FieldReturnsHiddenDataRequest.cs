using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Request to check if a field returns hidden data
/// </summary>
[ProtoContract]
public sealed class FieldReturnsHiddenDataRequest : Request
{
    /// <summary>
    /// A copy of the field parameters
    /// </summary>
    [ProtoMember(1)]
    public required UserConfigurableParameter[] FieldParameters { get; init; }
}
