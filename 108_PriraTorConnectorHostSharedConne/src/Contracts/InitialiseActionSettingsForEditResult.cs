/*
 * Returns the action settings as full ConnectorSetting definitions, ready for an editor.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class InitialiseActionSettingsForEditResult
{
    [ProtoMember(1)]
    public required IReadOnlyList<ConnectorSetting> ActionSettings { get; init; }
}
