/*
 * String keys that name the WPF property templates, one per kind of integration setting editor;
 * code that looks a template up by key must use these exact spellings.
 */
namespace PriraTor.Desktop.Integrations.UI.Wpf
{
  internal static class IntegrationSettingTemplateKeys
  {
    public const string TEXTBOX = "TextBoxPropertyTemplate";
    public const string TEXTBOX_WITH_BROWSE = "TextWithBrowseButtonPropertyTemplate";
    public const string PASSWORD = "PasswordPropertyTemplate";
    public const string COMBOBOX = "ComboBoxPropertyTemplate";
    public const string CHECKBOX = "CheckBoxPropertyTemplate";
    public const string BUTTON = "ButtonPropertyTemplate";
  }
}
