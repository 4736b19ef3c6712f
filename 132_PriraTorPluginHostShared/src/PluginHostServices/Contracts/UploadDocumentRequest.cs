using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Request to Upload a document
/// </summary>
[ProtoContract]
public sealed class UploadDocumentRequest : Request
{
    /// <summary>
    /// The document to upload
    /// </summary>
    [ProtoMember(1)]
    public required string DocumentPath { get; init; }
    /// <summary>
    /// The document index filename
    /// </summary>
    [ProtoMember(2)]
    public required string IndexFilePath { get; init; }
    /// <summary>
    /// A copy of the upload setting's UploadFields
    /// </summary>
    [ProtoMember(3)]
    public required UploadTargetField[] UploadFields { get; init; }
    /// <summary>
    /// A copy of the upload setting's UploadParameters
    /// </summary>
    [ProtoMember(4)]
    public required UserConfigurableParameter[] UploadParameters { get; init; }
}
