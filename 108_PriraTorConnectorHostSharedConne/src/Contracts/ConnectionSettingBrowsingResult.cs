/*
 * Answers a connection setting browse with the full connection setting definitions, a Cancel flag
 * and the new value for the browsed setting.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class ConnectionSettingBrowsingResult
{
    [ProtoMember(1)]
    public required IReadOnlyList<ConnectorSetting> ConnectionSettings { get; init; }
    [ProtoMember(2)]
    public required bool Cancel { get; init; }
    [ProtoMember(3)]
    public required string NewValue { get; init; }
}
