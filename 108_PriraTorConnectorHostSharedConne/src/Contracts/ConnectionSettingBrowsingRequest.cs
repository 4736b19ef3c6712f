/*
 * Connection-level counterpart of the action setting browse. It derives from Request instead of
 * ActionProviderRequest and sends only the connection settings, the setting id and its current
 * value.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class ConnectionSettingBrowsingRequest : Request
{
    [ProtoMember(1)]
    public required IReadOnlyList<ConnectorSettingValue> ConnectionSettings { get; init; }
    [ProtoMember(2)]
    public required string SettingId { get; init; }
    [ProtoMember(3)]
    public required string CurrentValue { get; init; }
}
