using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Request to get custom upload fields
/// </summary>
[ProtoContract]
public sealed class GetCustomUploadFieldsRequest : Request
{
    /// <summary>
    /// A copy of the upload setting's UploadParameters
    /// </summary>
    [ProtoMember(1)]
    public required UserConfigurableParameter[] UploadParameters { get; init; }
    /// <summary>
    /// A copy of all of the upload settings fields (with the same validation in effect as the
    /// upload/flow settings form).
    /// </summary>
    [ProtoMember(2)]
    public required UploadTargetField[] UploadFields { get; init; }
    /// <summary>
    /// A copy of the currently selected custom fields, after any "remove" actions
    /// </summary>
    [ProtoMember(3)]
    public required UploadTargetField[] CustomFields { get; init; }
}
