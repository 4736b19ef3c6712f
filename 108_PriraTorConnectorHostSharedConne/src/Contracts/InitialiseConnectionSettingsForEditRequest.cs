/*
 * Connection-level counterpart of the action edit initialisation. It sends stored connection
 * settings as id-value pairs under the plain Request base.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class InitialiseConnectionSettingsForEditRequest : Request
{
    [ProtoMember(1)]
    public required IReadOnlyList<ConnectorSettingValue> ConnectionSettings { get; init; }
}
