/*
 * Resource keys of the search field editor templates for combo boxes and text boxes.
 */
namespace PriraTor.Connectors.VelviNix.Financials.UI.Views;

public static class SearchViewTemplateKeys
{
    public const string COMBOBOX_EDITOR = "SearchFieldComboBoxTemplate";
    public const string TEXTBOX_EDITOR = "SearchFieldTextBoxTemplate";
}
