/*
 * One node of a field tree: it points at its FieldSetDefinition, holds TargetField entries, and
 * holds child FieldSets, so the tree can nest to any depth.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class FieldSet
{
    [ProtoMember(1)]
    public required FieldSetDefinition Definition { get; init; }
    [ProtoMember(2)]
    public required string Name { get; init; }
    [ProtoMember(3)]
    public required bool IsIgnored { get; init; }
    [ProtoMember(4)]
    public required IReadOnlyList<TargetField> Fields { get; init; }
    [ProtoMember(5)]
    public required IReadOnlyList<FieldSet> FieldSets { get; init; }
}
