/*
 * Keeps a search form's window position, search field and sort settings in hidden action settings.
 * SettingDefinitions registers the four hidden entries under keys built from a prefix. Load then
 * reads them into the properties, and Save writes the three string values back, so both must use
 * the same prefix the entries were registered with.
 */
using System;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Leap.Common.Search;

internal class SearchFormOptions
{
    /// <summary>
    /// Each key builder appends a fixed name to the prefix; for example, the prefix "Import" gives
    /// "ImportSearchFormPosition", which lets several forms share one settings collection.
    /// </summary>
    public static readonly Func<string, string> SearchFormPosition = prefix => prefix + "SearchFormPosition";

    public static readonly Func<string, string> SearchFormSearchField = prefix => prefix + "SearchFormSearchField";

    public static readonly Func<string, string> SearchFormSortField = prefix => prefix + "SearchFormSortField";

    public static readonly Func<string, string> SearchFormSortDirection = prefix => prefix + "SearchFormSortDirection";

    public ISetting FormPosition { get; set; }

    public string SearchField { get; set; }

    public string SortField { get; set; }

    public SortOrder SortOrder { get; set; }

    public void Load(IContext context, ISettings action_settings, string prefix = "")
    {
        // Holds the setting object itself rather than its value, and Save writes nothing for it.
        FormPosition = action_settings[SearchFormPosition(prefix)];

        SearchField = action_settings[SearchFormSearchField(prefix)].Value;

        SortField = action_settings[SearchFormSortField(prefix)].Value;

        SortOrder = ParseSortOrder(action_settings[SearchFormSortDirection(prefix)].Value);
    }

    public void Save(IContext context, ISettings action_settings, string prefix = "")
    {
        action_settings[SearchFormSearchField(prefix)].Value = SearchField;
        action_settings[SearchFormSortField(prefix)].Value = SortField;
        action_settings[SearchFormSortDirection(prefix)].Value = SortOrderToString(SortOrder);
    }

    /// <summary>
    /// Each entry is added as an empty text setting and then hidden. The method always returns
    /// true.
    /// </summary>
    public static bool SettingDefinitions(IContext context, ISettings action_settings, string prefix = "")
    {
        //Don't display these values we just want to save the position of the window.
        action_settings.AddTextSetting(SearchFormPosition(prefix), "Search Form Position",
            string.Empty, ConnectorTextBoxValidations.None, string.Empty);
        action_settings[SearchFormPosition(prefix)].Visible = false;

        action_settings.AddTextSetting(SearchFormSearchField(prefix), "Search Form - Search Field",
            string.Empty, ConnectorTextBoxValidations.None, string.Empty);
        action_settings[SearchFormSearchField(prefix)].Visible = false;

        action_settings.AddTextSetting(SearchFormSortField(prefix), "Search Form - Sort Field",
            string.Empty, ConnectorTextBoxValidations.None, string.Empty);
        action_settings[SearchFormSortField(prefix)].Visible = false;

        action_settings.AddTextSetting(SearchFormSortDirection(prefix), "Search Form - Sort Direction",
            string.Empty, ConnectorTextBoxValidations.None, string.Empty);
        action_settings[SearchFormSortDirection(prefix)].Visible = false;

        return true;
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so an empty, null or differently cased value gives
    /// SortOrder.None.
    /// </summary>
    private SortOrder ParseSortOrder(string sort_order)
    {
        return sort_order switch
        {
            "Ascending" => SortOrder.Ascending,
            "Descending" => SortOrder.Descending,
            _ => SortOrder.None,
        };
    }

    /// <summary>
    /// None maps to null, which ParseSortOrder reads back as None, so the sort order survives a
    /// Save followed by a Load.
    /// </summary>
    private string SortOrderToString(SortOrder sort_order)
    {
        return sort_order switch
        {
            SortOrder.Ascending => "Ascending",
            SortOrder.Descending => "Descending",
            _ => null,
        };
    }
}
