using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// The contract for returning an plugin manifest over gRPC
/// </summary>
[ProtoContract]
public sealed class PluginManifest
{
    /// <summary>
    /// The Company Name
    /// </summary>
    [ProtoMember(1)]
    public required string CompanyName { get; init; }
    /// <summary>
    /// The Product Name
    /// </summary>
    [ProtoMember(2)]
    public required string ProductName { get; init; }
    /// <summary>
    /// The legal copyright
    /// </summary>
    [ProtoMember(3)]
    public required string LegalCopyright { get; init; }
    /// <summary>
    /// The assembly version
    /// </summary>
    [ProtoMember(4)]
    public required string AssemblyVersion { get; init; }
    /// <summary>
    /// The file version
    /// </summary>
    [ProtoMember(5)]
    public required string FileVersion { get; init; }
    /// <summary>
    /// The file size in bytes
    /// </summary>
    [ProtoMember(6)]
    public required long FileSize { get; init; }
    /// <summary>
    /// The .NET Framework Version
    /// </summary>
    [ProtoMember(7)]
    public required string TargetFramework { get; init; }
    /// <summary>
    /// The plugin details
    /// </summary>
    [ProtoMember(8)]
    public required PluginInfo Plugin { get; set; }
}
