/*
 * Minimal id-value pair for one setting, used by requests in place of the full ConnectorSetting
 * definition.
 */
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class ConnectorSettingValue
{
    [ProtoMember(1)]
    public required string Id { get; init; }
    [ProtoMember(2)]
    public required string Value { get; init; }
}
