/*
 * Schema for a field set: its field and child set definitions, how required values are handled,
 * which field types may be added, and the templates to draw from. FieldSet, CustomFields and the
 * built-in upload field result all refer to it.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class FieldSetDefinition
{
    [ProtoMember(1)]
    public required string Name { get; init; }
    [ProtoMember(2)]
    public required FieldDefinitionObjectTypes ObjectType { get; init; }
    [ProtoMember(3)]
    public required bool IsUserCustom { get; init; }
    [ProtoMember(4)]
    public required string TemplateName { get; init; }
    /// <summary>
    /// Fields and FieldSets nest recursively, so one definition describes a whole tree, with each
    /// level written as its own nested message.
    /// </summary>
    [ProtoMember(5)]
    public required IReadOnlyList<TargetFieldDefinition> Fields { get; init; }
    [ProtoMember(6)]
    public required IReadOnlyList<FieldSetDefinition> FieldSets { get; init; }
    [ProtoMember(7)]
    public required bool AllowArbitraryFieldNameEntry { get; init; }
    [ProtoMember(8)]
    public required IReadOnlyList<string> AvailableFieldTypes { get; init; }
    [ProtoMember(9)]
    public required ValueRequiredTypes ValueRequired { get; init; }
    [ProtoMember(10)]
    public required ValueRequiredTypes ValueRequiredDefault { get; init; }
    [ProtoMember(11)]
    public required FieldTemplates Templates { get; init; }
}
