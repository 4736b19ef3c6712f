/*
 * Answers an action setting browse with the full action setting definitions, a Cancel flag and the
 * value to store for the browsed setting.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class ActionSettingBrowsingResult
{
    [ProtoMember(1)]
    public required IReadOnlyList<ConnectorSetting> ActionSettings { get; init; }
    [ProtoMember(2)]
    public required bool Cancel { get; init; }
    [ProtoMember(3)]
    public required string NewValue { get; init; }
}
