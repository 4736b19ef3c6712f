/*
 * Describes one action offered by a client connector: its id, user-facing name and description,
 * and its ClientActionTypes kind. ClientConnectorInfo.Actions holds a list of these.
 */
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class ClientActionInfo
{
    [ProtoMember(1)]
    public required string Id { get; init; }
    [ProtoMember(2)]
    public required string DisplayName { get; init; }
    [ProtoMember(3)]
    public required string Description { get; init; }
    [ProtoMember(4)]
    public required ClientActionTypes ActionType { get; init; }
}
