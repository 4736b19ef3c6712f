using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Result from GetCustomUploadFields
/// </summary>
[ProtoContract]
public sealed class GetCustomUploadFieldsResult
{
    /// <summary>
    /// Status
    /// </summary>
    [ProtoMember(1)]
    public required int Status { get; init; }
    /// <summary>
    /// the modified custom fields with the plugin's additions/changes
    /// </summary>
    [ProtoMember(2)]
    public required UploadTargetField[] CustomFields { get; init; }
    /// <summary>
    /// Optional user error messages describing the failure
    /// </summary>
    [ProtoMember(3)]
    public required string[] UserErrorMessages { get; set; }
}
