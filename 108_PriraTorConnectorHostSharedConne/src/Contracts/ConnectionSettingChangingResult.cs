/*
 * Returns the connection setting definitions after a change, with a Cancel flag and the value to
 * keep. It mirrors the action-level changing result.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class ConnectionSettingChangingResult
{
    [ProtoMember(1)]
    public required IReadOnlyList<ConnectorSetting> ConnectionSettings { get; init; }
    [ProtoMember(2)]
    public required bool Cancel { get; init; }
    [ProtoMember(3)]
    public required string NewValue { get; init; }
}
