/*
 * Returns the action setting definitions after a change, with a Cancel flag and the value to keep
 * for the changed setting. It has the same shape as the browsing result.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class ActionSettingChangingResult
{
    [ProtoMember(1)]
    public required IReadOnlyList<ConnectorSetting> ActionSettings { get; init; }
    [ProtoMember(2)]
    public required bool Cancel { get; init; }
    [ProtoMember(3)]
    public required string NewValue { get; init; }
}
