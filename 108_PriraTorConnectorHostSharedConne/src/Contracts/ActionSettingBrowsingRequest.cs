/*
 * Carries a browse on one action setting: the current connection and action settings as id-value
 * pairs, plus the id of the browsed setting and its present value.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class ActionSettingBrowsingRequest : ActionProviderRequest
{
    [ProtoMember(1)]
    public required IReadOnlyList<ConnectorSettingValue> ConnectionSettings { get; init; }
    [ProtoMember(2)]
    public required IReadOnlyList<ConnectorSettingValue> ActionSettings { get; init; }
    [ProtoMember(3)]
    public required string SettingId { get; init; }
    [ProtoMember(4)]
    public required string CurrentValue { get; init; }
}
