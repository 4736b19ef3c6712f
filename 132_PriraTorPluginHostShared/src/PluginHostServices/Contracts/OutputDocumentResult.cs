using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Result for an OutputDocument
/// </summary>
[ProtoContract]
public sealed class OutputDocumentResult
{
    /// <summary>
    /// Status
    /// </summary>
    [ProtoMember(1)]
    public required int Status { get; init; }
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
