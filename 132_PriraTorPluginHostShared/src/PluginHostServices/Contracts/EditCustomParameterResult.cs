using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Result from EditCustomParameter
/// </summary>
[ProtoContract]
public sealed class EditCustomParameterResult
{
    /// <summary>
    /// Status
    /// </summary>
    [ProtoMember(1)]
    public required int Status { get; init; }
    /// <summary>
    /// The updated value for the indicated parameter
    /// </summary>
    [ProtoMember(2)]
    public required string NewValue { get; set; }
    /// <summary>
    /// Optional user error messages describing the failure
    /// </summary>
    [ProtoMember(3)]
    public required string[] UserErrorMessages { get; set; }
}
