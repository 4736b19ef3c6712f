/*
 * Reports an edit to one action setting, along with all current connection and action settings as
 * id-value pairs.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class ActionSettingChangingRequest : ActionProviderRequest
{
    [ProtoMember(1)]
    public required IReadOnlyList<ConnectorSettingValue> ConnectionSettings { get; init; }
    [ProtoMember(2)]
    public required IReadOnlyList<ConnectorSettingValue> ActionSettings { get; init; }
    [ProtoMember(3)]
    public required string SettingId { get; init; }
    /// <summary>
    /// OldValue and NewValue are both sent, so a handler can compare them without keeping earlier
    /// state of its own.
    /// </summary>
    [ProtoMember(4)]
    public required string OldValue { get; init; }
    [ProtoMember(5)]
    public required string NewValue { get; init; }
}
