using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Result from Uploading a document
/// </summary>
[ProtoContract]
public sealed class UploadDocumentResult
{
    /// <summary>
    /// True if upload successful
    /// </summary>
    [ProtoMember(1)]
    public required bool Success { get; set; }
    /// <summary>
    /// DocumentReference used for Worflow Logging
    /// </summary>
    [ProtoMember(2)]
    public required DocumentReference DocumentReference { get; set; }
    /// <summary>
    /// Optional user error messages describing the failure
    /// </summary>
    [ProtoMember(3)]
    public required string[] UserErrorMessages { get; set; }
}
