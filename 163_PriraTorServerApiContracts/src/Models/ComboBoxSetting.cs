/*
 * Combo-box setting: Type is pinned to ComboBox, and Value holds the current selection as a
 * string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

[DataContract]
public sealed class ComboBoxSetting : SettingBase
{
    public override SettingEditorTypes Type => SettingEditorTypes.ComboBox;

    [DataMember(Name = "value")]
    public required string Value { get; init; }

    /// <summary>
    /// Choices the editor offers, sent under listItems and required when the object is built.
    /// </summary>
    [DataMember(Name = "listItems")]
    public required IList<string> ListItems { get; init; }
}
