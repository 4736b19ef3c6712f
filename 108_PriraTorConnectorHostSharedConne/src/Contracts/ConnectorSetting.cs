/*
 * Full definition of one connector setting for an editor: its value, how it is shown and edited,
 * and whether it is enabled and visible. Results return lists of these, while requests send only
 * ConnectorSettingValue id-value pairs.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class ConnectorSetting
{
    /// <summary>
    /// Member numbers 1 to 16 are the wire tags. Renumbering or reusing one breaks reading data
    /// written with the earlier layout.
    /// </summary>
    [ProtoMember(1)]
    public required string Id { get; init; }
    [ProtoMember(2)]
    public required string DisplayName { get; init; }
    [ProtoMember(3)]
    public required string Value { get; init; }
    /// <summary>
    /// Because LookupValues is typed as IEnumerable, a lazy sequence stored here is enumerated at
    /// serialization time, not when the object is built.
    /// </summary>
    [ProtoMember(4)]
    public required IEnumerable<string> LookupValues { get; init; }
    [ProtoMember(5)]
    public required string Tooltip { get; init; }
    /// <summary>
    /// ParentId holds another setting's Id as a plain string; this type does not enforce that link.
    /// </summary>
    [ProtoMember(6)]
    public required string ParentId { get; init; }
    [ProtoMember(7)]
    public required ConnectorSettingEditors SettingEditor { get; init; }
    [ProtoMember(8)]
    public required ConnectorTextBoxValidations TextBoxValidation { get; init; }
    [ProtoMember(9)]
    public required ConnectorBrowseButtons BrowseButtonType { get; init; }
    [ProtoMember(10)]
    public required string Category { get; init; }
    [ProtoMember(11)]
    public required ConnectorEditModes EditMode { get; init; }
    [ProtoMember(12)]
    public required string CheckedValue { get; init; }
    [ProtoMember(13)]
    public required string DefaultValue { get; init; }
    [ProtoMember(14)]
    public required string UncheckedValue { get; init; }
    [ProtoMember(15)]
    public required bool Enabled { get; init; }
    [ProtoMember(16)]
    public required bool Visible { get; init; }
}
