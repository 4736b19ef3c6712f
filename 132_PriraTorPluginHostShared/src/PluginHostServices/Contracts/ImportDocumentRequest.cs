using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Request for an ImportDocument
/// </summary>
[ProtoContract]
public sealed class ImportDocumentRequest : Request
{
    /// <summary>
    /// The import folder as configured on the Workflow Setting
    /// </summary>
    [ProtoMember(1)]
    public required string ImportFolder { get; init; }
    /// <summary>
    /// A copy of the parameters configured on the Workflow Setting
    /// </summary>
    [ProtoMember(2)]
    public required UserConfigurableParameter[] ImportParameters { get; init; }
    /// <summary>
    /// The file types configured on the Workflow Settings to import
    /// </summary>
    [ProtoMember(3)]
    public required string ImportFileTypes { get; init; }
    /// <summary>
    /// The file types configured on the Workflow Settings to delete
    /// </summary>
    [ProtoMember(4)]
    public required string DeleteFileTypes { get; init; }
}
