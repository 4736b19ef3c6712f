using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Result for an ImportDocument
/// </summary>
[ProtoContract]
public sealed class ImportDocumentResult
{
    /// <summary>
    /// Status
    /// </summary>
    [ProtoMember(1)]
    public required int Status { get; init; }
    /// <summary>
    /// The imported document path if successful
    /// </summary>
    [ProtoMember(2)]
    public required string ReturnedDocumentPath { get; init; }
    /// <summary>
    /// DocumentReference used for Worflow Logging
    /// </summary>
    [ProtoMember(3)]
    public required DocumentReference DocumentReference { get; init; }
    /// <summary>
    /// Optional user error messages describing the failure
    /// </summary>
    [ProtoMember(4)]
    public required string[] UserErrorMessages { get; set; }
}
