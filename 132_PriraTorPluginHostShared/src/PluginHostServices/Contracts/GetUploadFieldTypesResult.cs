using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Result of GetUploadFieldTypesRequest
/// </summary>
[ProtoContract]
public sealed class GetUploadFieldTypesResult
{
    /// <summary>
    /// Status
    /// </summary>
    [ProtoMember(1)]
    public required int Status { get; init; }
    /// <summary>
    /// All of the allowed upload field types
    /// </summary>
    [ProtoMember(2)]
    public required string[] FieldTypes { get; init; }
}
