/*
 * Reusable field and field set definitions, carried by both CustomFields and FieldSetDefinition
 * under their Templates member.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class FieldTemplates
{
    [ProtoMember(1)]
    public required IReadOnlyList<TargetFieldDefinition> Fields { get; init; }
    [ProtoMember(2)]
    public required IReadOnlyList<FieldSetDefinition> FieldSets { get; init; }
}
