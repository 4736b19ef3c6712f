using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Result from a browse of a field
/// </summary>
[ProtoContract]
public sealed class BrowseFieldResult
{
    /// <summary>
    /// Status
    /// </summary>
    [ProtoMember(1)]
    public required int Status { get; init; }
    /// <summary>
    /// The field new value ex: displayValues[0]
    /// </summary>
    [ProtoMember(2)]
    public required string[] DisplayValues { get; init; }
    /// <summary>
    /// The current value ex: hiddenValues[0]
    /// </summary>
    [ProtoMember(3)]
    public required string[] HiddenValues { get; init; }
    /// <summary>
    /// Optional user error messages describing the failure
    /// </summary>
    [ProtoMember(4)]
    public required string[] UserErrorMessages { get; set; }
}
