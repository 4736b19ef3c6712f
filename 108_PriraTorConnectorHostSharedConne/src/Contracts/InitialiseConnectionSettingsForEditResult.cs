/*
 * Returns the connection settings as full ConnectorSetting definitions for editing.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class InitialiseConnectionSettingsForEditResult
{
    [ProtoMember(1)]
    public required IReadOnlyList<ConnectorSetting> ConnectionSettings { get; init; }
}
