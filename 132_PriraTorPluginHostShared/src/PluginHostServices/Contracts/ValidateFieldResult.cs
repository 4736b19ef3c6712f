using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Result from validating a field
/// </summary>
[ProtoContract]
public sealed class ValidateFieldResult
{
    /// <summary>
    /// Status
    /// </summary>
    [ProtoMember(1)]
    public required int Status { get; init; }
    /// <summary>
    /// True if the field is valid.  In other words you do not expect the field to need an update.
    /// </summary>
    [ProtoMember(2)]
    public required bool ValuesAreValid { get; init; }
    /// <summary>
    /// A message from the plugin that would be useful for the web console to render back to the user.
    /// </summary>
    [ProtoMember(3)]
    public required string ValidationErrorMessage { get; init; }
    /// <summary>
    /// Optional user error messages describing the failure
    /// </summary>
    [ProtoMember(4)]
    public required string[] UserErrorMessages { get; set; }
}
