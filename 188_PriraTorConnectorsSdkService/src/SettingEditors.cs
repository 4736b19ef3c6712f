/*
 * The editor used to show a setting, where the unset value 0 means UndefinedSettingEditor.
 */
namespace PriraTor.Connectors.Sdk.Service
{
    public enum SettingEditors
    {
        UndefinedSettingEditor,
        TextBoxSettingEditor,
        PasswordSettingEditor,
        ComboBoxSettingEditor,
        CheckBoxSettingEditor
    }
}
