/*
 * Password setting: Type is pinned to Password; unlike the sibling settings, Value has a public
 * setter.
 */
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

[DataContract]
public sealed class PasswordSetting : SettingBase
{
    public override SettingEditorTypes Type => SettingEditorTypes.Password;

    [DataMember(Name = "value")]
    public required string Value { get; set; }
}
