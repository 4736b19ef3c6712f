/*
 * Path-style text setting: Type is pinned to TextBoxWithBrowseButton, and Value holds the edited
 * path.
 */
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

[DataContract]
public sealed class TextBoxWithBrowseButtonSetting : SettingBase
{
    public override SettingEditorTypes Type => SettingEditorTypes.TextBoxWithBrowseButton;

    [DataMember(Name = "value")]
    public required string Value { get; init; }
}
