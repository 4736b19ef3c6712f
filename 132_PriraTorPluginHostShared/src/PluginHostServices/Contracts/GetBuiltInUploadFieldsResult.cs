using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Contains the result from GetBuiltInUploadFieldsRequest
/// </summary>
[ProtoContract]
public sealed class GetBuiltInUploadFieldsResult
{
    /// <summary>
    /// status
    /// </summary>
    [ProtoMember(1)]
    public int Status { get; set; }
    /// <summary>
    /// An array of upload fields, returned upon success
    /// </summary>
    [ProtoMember(2)]
    public UploadTargetField[] Fields { get; set; }
}
