using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Request to connect
/// </summary>
[ProtoContract]
public sealed class ConnectRequest : Request
{
    /// <summary>
    /// The current parameter values
    /// </summary>
    [ProtoMember(1)]
    public required UserConfigurableParameter[] Parameters { get; init; }
}
