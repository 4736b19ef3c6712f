using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Request to browse for static value
/// </summary>
[ProtoContract]
public sealed class BrowseStaticFieldValueRequest : Request
{
    /// <summary>
    /// The field name
    /// </summary>
    [ProtoMember(1)]
    public required string FieldName { get; init; }
    /// <summary>
    /// The field's current value
    /// </summary>
    [ProtoMember(2)]
    public required string CurrentValue { get; init; }
    /// <summary>
    /// A copy of the upload setting's UploadParameters
    /// </summary>
    [ProtoMember(3)]
    public required UserConfigurableParameter[] UploadParameters { get; init; }
    /// <summary>
    /// A copy of the upload setting's UploadFields
    /// </summary>
    [ProtoMember(4)]
    public required UploadTargetField[] UploadFields { get; init; }
}
