using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Request to check if a field uses its own dialog
/// </summary>
[ProtoContract]
public sealed class FieldUsesOwnDialogRequest : Request
{
    /// <summary>
    /// A copy of the custom field's field parameters
    /// </summary>
    [ProtoMember(1)]
    public required UserConfigurableParameter[] FieldParameters { get; init; }
}
