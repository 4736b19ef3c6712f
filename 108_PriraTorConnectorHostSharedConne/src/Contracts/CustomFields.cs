/*
 * Groups user-defined upload fields: loose field definitions, nested field set definitions and the
 * templates they can be built from.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class CustomFields
{
    [ProtoMember(1)]
    public required IReadOnlyList<TargetFieldDefinition> Fields { get; init; }
    [ProtoMember(2)]
    public required IReadOnlyList<FieldSetDefinition> FieldSets { get; init; }
    [ProtoMember(3)]
    public required FieldTemplates Templates { get; init; }
}
