/*
 * Sends an action's stored settings as id-value pairs so they can be expanded into full
 * definitions for editing.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class InitialiseActionSettingsForEditRequest : ActionProviderRequest
{
    [ProtoMember(1)]
    public required IReadOnlyList<ConnectorSettingValue> ActionSettings { get; init; }
}
