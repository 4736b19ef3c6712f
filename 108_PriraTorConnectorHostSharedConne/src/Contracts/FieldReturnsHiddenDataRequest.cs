/*
 * Queries the hidden-data flag for the field described by the browse settings, sending connection
 * and browse settings as id-value pairs.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class FieldReturnsHiddenDataRequest : ActionProviderRequest
{
    [ProtoMember(1)]
    public required IReadOnlyList<ConnectorSettingValue> ConnectionSettings { get; init; }
    [ProtoMember(2)]
    public required IReadOnlyList<ConnectorSettingValue> BrowseSettings { get; init; }
}
