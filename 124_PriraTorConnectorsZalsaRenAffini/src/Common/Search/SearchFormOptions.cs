// Missing from the shipped part: the search form's stored options, as 206's copy holds them.
using System;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Common.Search;

internal class SearchFormOptions
{
    /// <summary>
    /// Setting keys are built from a prefix so several search forms in one action can keep separate
    /// settings, e.g. prefix "Matter" gives "MatterSearchFormPosition".
    /// </summary>
    public static readonly Func<string, string> SearchFormPosition = (prefix) => $"{prefix}SearchFormPosition";
    public static readonly Func<string, string> SearchFormSearchField = (prefix) => $"{prefix}SearchFormSearchField";
    public static readonly Func<string, string> SearchFormSortField = (prefix) => $"{prefix}SearchFormSortField";

    public static readonly Func<string, string> SearchFormSortDirection =
        (prefix) => $"{prefix}SearchFormSortDirection";

    public ISetting FormPosition { get; set; }

    public string SearchField { get; set; }
    public string SortField { get; set; }
    public SortOrder SortOrder { get; set; }

    /// <summary>
    /// Keys must already exist, so SettingDefinitions with the same prefix has to run first.
    /// </summary>
    public void Load(IContext context, ISettings action_settings,
        string prefix = "")
    {
        // The position is kept as the setting object itself rather than its value, so the form can
        // read and write it directly; Save therefore leaves it alone.
        FormPosition = action_settings[SearchFormPosition(prefix)];
        SearchField = action_settings[SearchFormSearchField(prefix)].Value;
        SortField = action_settings[SearchFormSortField(prefix)].Value;
        // Unknown or empty stored text loads as SortOrder.None.
        SortOrder = ParseSortOrder(action_settings[SearchFormSortDirection(prefix)].Value);
    }

    public void Save(IContext context, ISettings action_settings,
        string prefix = "")
    {
        action_settings[SearchFormSearchField(prefix)].Value = SearchField;
        action_settings[SearchFormSortField(prefix)].Value = SortField;
        // None is written back as null, which ParseSortOrder reads back as None, so the round trip
        // holds.
        action_settings[SearchFormSortDirection(prefix)].Value = SortOrderToString(SortOrder);
    }

    /// <summary>
    /// Registers the four hidden text settings this class reads and writes; all default to empty,
    /// which loads as no sort order.
    /// </summary>
    public static bool SettingDefinitions(IContext context, ISettings action_settings,
        string prefix = "")
    {
        action_settings.AddTextSetting(SearchFormPosition(prefix), "Search Form Position", "");
        action_settings[SearchFormPosition(prefix)].Visible = false;

        action_settings.AddTextSetting(SearchFormSearchField(prefix),
            "Search Form - Search Field",
            "");
        action_settings[SearchFormSearchField(prefix)].Visible = false;
        action_settings.AddTextSetting(SearchFormSortField(prefix), "Search Form - Sort Field", "");
        action_settings[SearchFormSortField(prefix)].Visible = false;
        action_settings.AddTextSetting(SearchFormSortDirection(prefix), "Search Form - Sort Direction",
            "");
        action_settings[SearchFormSortDirection(prefix)].Visible = false;

        return true;
    }

    /// <summary>
    /// Matching is exact and case-sensitive; "ascending" gives None.
    /// </summary>
    private static SortOrder ParseSortOrder(string sort_order)
    {
        return sort_order switch
        {
            "Ascending" => SortOrder.Ascending,
            "Descending" => SortOrder.Descending,
            _ => SortOrder.None
        };
    }

    private static string SortOrderToString(SortOrder sort_order)
    {
        return sort_order switch
        {
            SortOrder.Ascending => "Ascending",
            SortOrder.Descending => "Descending",
            _ => null
        };
    }
}
