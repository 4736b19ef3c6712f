/*
 * Asks for a value for one named field in an upload field tree, sending connection and upload
 * settings and two field sets.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class BrowseStaticFieldValueRequest : ActionProviderRequest
{
    [ProtoMember(1)]
    public required IReadOnlyList<ConnectorSettingValue> ConnectionSettings { get; init; }
    [ProtoMember(2)]
    public required IReadOnlyList<ConnectorSettingValue> UploadSettings { get; init; }
    /// <summary>
    /// RootFieldSet and CurrentFieldSet are serialized as separate copies. Even if the current set
    /// sits inside the root, the receiver gets two distinct objects.
    /// </summary>
    [ProtoMember(3)]
    public required FieldSet RootFieldSet { get; init; }
    [ProtoMember(4)]
    public required FieldSet CurrentFieldSet { get; init; }
    [ProtoMember(5)]
    public required string FieldName { get; init; }
    [ProtoMember(6)]
    public required string CurrentValue { get; init; }
}
