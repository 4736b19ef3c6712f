using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Request for an OutputDocument
/// </summary>
[ProtoContract]
public sealed class OutputDocumentRequest : Request
{
    ///   <summary>
    /// The document to upload
    ///   </summary>
    [ProtoMember(1)]
    public required string DocumentPath { get; init; }
    /// <summary>
    /// A copy of the parameters configured on the Output setting
    /// </summary>
    [ProtoMember(2)]
    public required UserConfigurableParameter[] OutputParameters { get; init; }
    /// <summary>
    /// The reference of a previously outputted document
    /// </summary>
    [ProtoMember(3)]
    public required string PreviousDocumentReference { get; init; }
}
