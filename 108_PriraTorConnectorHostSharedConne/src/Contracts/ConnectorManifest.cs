/*
 * Describes a connector assembly: its file and version metadata, plus the client and service
 * connectors it contains.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class ConnectorManifest
{
    [ProtoMember(1)]
    public required string CompanyName { get; init; }
    [ProtoMember(2)]
    public required string ProductName { get; init; }
    [ProtoMember(3)]
    public required string LegalCopyright { get; init; }
    [ProtoMember(4)]
    public required string AssemblyVersion { get; init; }
    [ProtoMember(5)]
    public required string FileVersion { get; init; }
    /// <summary>
    /// FileSize is a long, so sizes above int.MaxValue bytes fit without overflow.
    /// </summary>
    [ProtoMember(6)]
    public required long FileSize { get; init; }
    [ProtoMember(7)]
    public required string TargetFramework { get; init; }
    /// <summary>
    /// Both connector lists are optional and start as empty lists, so a manifest built without
    /// setting them holds no entries instead of null.
    /// </summary>
    [ProtoMember(8)]
    public List<ClientConnectorInfo> ClientConnectors { get; init; } = new();
    [ProtoMember(9)]
    public List<ServiceConnectorInfo> ServiceConnectors { get; init; } = new();
}
