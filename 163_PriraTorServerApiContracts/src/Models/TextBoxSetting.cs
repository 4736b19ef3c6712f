/*
 * Plain text setting: Type is pinned to TextBox, and Value holds the edited text.
 */
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

[DataContract]
public sealed class TextBoxSetting : SettingBase
{
    public override SettingEditorTypes Type => SettingEditorTypes.TextBox;

    [DataMember(Name = "value")]
    public required string Value { get; init; }
}
