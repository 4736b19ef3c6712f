using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Request a browse of a field
/// </summary>
[ProtoContract]
public sealed class BrowseFieldRequest : Request
{
    /// <summary>
    /// A copy of the field parameters
    /// </summary>
    [ProtoMember(1)]
    public required UserConfigurableParameter[] FieldParameters { get; init; }
    /// <summary>
    /// The current value ex: displayValues[0]
    /// </summary>
    [ProtoMember(2)]
    public required string[] DisplayValues { get; init; }
    /// <summary>
    /// The current value ex: hiddenValues[0]
    /// </summary>
    [ProtoMember(3)]
    public required string[] HiddenValues { get; init; }
}
