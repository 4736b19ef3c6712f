/*
 * Describes one client connector and the actions it exposes; ConnectorManifest lists these under
 * ClientConnectors.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class ClientConnectorInfo
{
    [ProtoMember(1)]
    public required string Id { get; init; }
    /// <summary>
    /// Unlike the other members, DisplayName has a public setter, so it can still be changed after
    /// construction.
    /// </summary>
    [ProtoMember(2)]
    public required string DisplayName { get; set; }
    [ProtoMember(3)]
    public required string Description { get; init; }
    [ProtoMember(4)]
    public required string DocumentationPath { get; init; }
    [ProtoMember(5)]
    public required string TypeName { get; init; }
    /// <summary>
    /// The required keyword still forces C# callers to set Actions. The empty-list initializer
    /// matters only when the object is built without an object initializer.
    /// </summary>
    [ProtoMember(6)]
    public required List<ClientActionInfo> Actions { get; init; } = new();
}
