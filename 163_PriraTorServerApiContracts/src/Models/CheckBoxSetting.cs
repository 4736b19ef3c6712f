/*
 * Check-box setting: Type is pinned to CheckBox, and Checked carries the current true or false
 * state.
 */
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

[DataContract]
public sealed class CheckBoxSetting : SettingBase
{
    public override SettingEditorTypes Type => SettingEditorTypes.CheckBox;

    [DataMember(Name = "checked")]
    public required bool Checked { get; init; }
}
