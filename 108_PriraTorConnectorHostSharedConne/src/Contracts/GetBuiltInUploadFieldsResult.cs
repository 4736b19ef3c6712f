/*
 * Returns an ActionResult and one FieldSetDefinition for the built-in fields. Unlike most results
 * here, it has no user error message list.
 */
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class GetBuiltInUploadFieldsResult
{
    [ProtoMember(1)]
    public required ActionResult ActionResult { get; init; }
    [ProtoMember(2)]
    public required FieldSetDefinition FieldSetDefinition { get; init; }
}
