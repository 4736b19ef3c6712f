using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// The plugin info
/// </summary>
[ProtoContract]
public class PluginInfo
{
    /// <summary>
    /// The plugin code Id
    /// </summary>
    [ProtoMember(1)]
    public required string Id { get; init; }
    /// <summary>
    /// The plugin type description
    /// </summary>
    [ProtoMember(2)]
    public required string DisplayName { get; init; }
    /// <summary>
    /// The type
    /// </summary>
    [ProtoMember(3)]
    public required string TypeName { get; init; }
    /// <summary>
    /// True if the plugin supports job import
    /// </summary>
    [ProtoMember(4)]
    public required bool SupportsJobImport { get; init; }
    /// <summary>
    /// True if the plugin supports job output
    /// </summary>
    [ProtoMember(5)]
    public required bool SupportsJobOutput { get; init; }
    /// <summary>
    /// True if the plugin supports Scripting KFI browse
    /// </summary>
    [ProtoMember(6)]
    public required bool SupportsKfiBrowse { get; init; }
    /// <summary>
    /// True if the plugin supports upload
    /// </summary>
    [ProtoMember(7)]
    public required bool SupportsUpload { get; init; }
}
