using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;

/// <summary>
/// Request to disconnect
/// </summary>
[ProtoContract]
public sealed class DisconnectRequest : Request
{
    /// <summary>
    /// True if disconnecting from logout
    /// </summary>
    [ProtoMember(1)]
    public required bool FullDisconnect { get; init; }
}
