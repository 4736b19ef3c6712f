/*
 * Reports an edit to one connection setting. It carries the current connection settings as
 * id-value pairs, plus both the old and new value so a handler can compare them.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class ConnectionSettingChangingRequest : Request
{
    [ProtoMember(1)]
    public required IReadOnlyList<ConnectorSettingValue> ConnectionSettings { get; init; }
    [ProtoMember(2)]
    public required string SettingId { get; init; }
    [ProtoMember(3)]
    public required string OldValue { get; init; }
    [ProtoMember(4)]
    public required string NewValue { get; init; }
}
