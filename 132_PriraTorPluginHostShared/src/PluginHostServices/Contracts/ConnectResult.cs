using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Result of connection
/// </summary>
[ProtoContract]
public sealed class ConnectResult
{
    /// <summary>
    /// True if connection successful
    /// </summary>
    [ProtoMember(1)]
    public required bool Success { get; init; }
    /// <summary>
    /// Optional user error messages describing the failure
    /// </summary>
    [ProtoMember(2)]
    public required string[] UserErrorMessages { get; set; }
}
