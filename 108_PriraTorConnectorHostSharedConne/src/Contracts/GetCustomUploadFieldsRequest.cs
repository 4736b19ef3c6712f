/*
 * Requests custom upload fields, sending connection and upload settings, the root and current
 * field sets, and the present CustomFields.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class GetCustomUploadFieldsRequest : ActionProviderRequest
{
    [ProtoMember(1)]
    public required IReadOnlyList<ConnectorSettingValue> ConnectionSettings { get; init; }
    [ProtoMember(2)]
    public required IReadOnlyList<ConnectorSettingValue> UploadSettings { get; init; }
    /// <summary>
    /// The two field sets are serialized as independent copies, so the receiver cannot rely on
    /// CurrentFieldSet being the same object as a node inside RootFieldSet.
    /// </summary>
    [ProtoMember(3)]
    public required FieldSet RootFieldSet { get; init; }
    [ProtoMember(4)]
    public required FieldSet CurrentFieldSet { get; init; }
    [ProtoMember(5)]
    public required CustomFields CustomFields { get; init; }
}
