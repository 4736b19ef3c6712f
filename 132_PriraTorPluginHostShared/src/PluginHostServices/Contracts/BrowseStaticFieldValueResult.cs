using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Result from BrowseStaticFieldValue
/// </summary>
[ProtoContract]
public sealed class BrowseStaticFieldValueResult
{
    /// <summary>
    /// Status
    /// </summary>
    [ProtoMember(1)]
    public required int Status { get; init; }
    /// <summary>
    /// The updated value
    /// </summary>
    [ProtoMember(2)]
    public required string NewValue { get; set; }
    /// <summary>
    /// Optional user error messages describing the failure
    /// </summary>
    [ProtoMember(3)]
    public required string[] UserErrorMessages { get; set; }
}
