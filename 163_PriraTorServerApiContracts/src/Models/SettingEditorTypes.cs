using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <summary>
/// The wire strings equal the member names. None is 0, so it is what SettingBase.Type returns when
/// a class does not override it.
/// </summary>
[DataContract]
public enum SettingEditorTypes
{
    /// <summary>
    /// The setting does not have an editor.
    /// </summary>
    [EnumMember(Value = "None")]
    None,

    /// <summary>
    /// "TextBox" for editing text.
    /// </summary>
    [EnumMember(Value = "TextBox")]
    TextBox,

    /// <summary>
    /// "TextBoxWithBrowseButton" for editing paths.
    /// </summary>
    [EnumMember(Value = "TextBoxWithBrowseButton")]
    TextBoxWithBrowseButton,

    /// <summary>
    /// "CheckBox" for setting true or false.
    /// </summary>
    [EnumMember(Value = "CheckBox")]
    CheckBox,

    /// <summary>
    /// "ComboBox" for selecting from a list.
    /// </summary>
    [EnumMember(Value = "ComboBox")]
    ComboBox,

    /// <summary>
    /// "PasswordBox" for editing passwords.
    /// </summary>
    [EnumMember(Value = "Password")]
    Password
}
