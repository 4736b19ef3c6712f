/*
 * Adds a field-browse action that runs a search through an injected search handler and fills a
 * field's display and hidden value lists from the results. SettingDefinitions registers the
 * settings a user edits, plus four hidden ones that remember the search window's position, search
 * field and sort. LoadKfiSearchSettings turns those settings into a fresh KfiSearchSettings on
 * every call. GetFieldValues and ShowBrowseDialog both create a client, load settings and pass
 * through PerformFieldBrowseOrLookup, which picks the primary query, the available-items list or
 * the search window. Every lookup, including those the search window starts, goes through
 * LookupItems, which blocks on the handler's async search and maps cancellation and errors to
 * ActionResult values.
 */
using PriraTor.Connectors.NetDocuments.UI.Forms;
using PriraTor.Connectors.NetDocuments.UI.WPF.ViewModels;
using PriraTor.Connectors.NetDocuments.UI;
using System;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.NetDocuments.Common;
using PriraTor.Connectors.NetDocuments.Common.Search;
using System.Windows;
using System.Windows.Forms;
using System.Linq;
using PriraTor.Connectors.Sdk.Extensions;
using System.Collections.ObjectModel;
using PriraTor.Connectors.NetDocuments.UI.WPF;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.NetDocuments.ApiClients;
using PriraTor.Connectors.Shared.Core;

namespace PriraTor.Connectors.NetDocuments.Client.Actions;

/// <summary>
/// Holds no per-search state of its own: each entry point reloads settings and creates its own
/// client, so the only shared members are the connector and the search handler.
/// </summary>
internal class Search : IKfiBrowse, IActionProvider
{
    /// <summary>
    /// Used to create the client that each browse, lookup or handler-driven setting browse needs.
    /// </summary>
    private readonly Connector _connector;
    /// <summary>
    /// Supplies the searched types, default formats, extra settings, the search view model and the
    /// actual lookup, so this class only decides when and how results are shown.
    /// </summary>
    private readonly ISearchHandler _searchHandler;

    public Search(Connector connector, ISearchHandler search_handler)
    {
        _connector = connector;
        _searchHandler = search_handler;
    }
    
    #region IClientAction Members

    /// <summary>
    /// Registers all settings in a fixed order, with the handler's own settings inserted after Max
    /// Results and before the hidden search-form entries, and hooks the browse event so the Browse
    /// buttons open the pickers in OnSettingBrowsing.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        kfi_field_settings.SettingBrowsing += OnSettingBrowsing;

        kfi_field_settings.AddBrowseSetting(
            setting_id: SEARCH_EXPRESSION,
            name: "Search Expression",
            description: "The Search expression to use.");

        kfi_field_settings.AddListSetting(
            id: SEARCH_RESULT_TYPE,
            name: "Primary Search Result Type",
            description: "Select return type for search results when using the Primary query",
            default_value: EnumUtil.GetDescription(SearchResultTypes.AllItems),
            values: SEARCH_RESULT_TYPES);

        kfi_field_settings.AddListSetting(
            id: SEARCH_FALLBACK_ACTION,
            name: "Search Fallback Action",
            description: "What to do when search returns 0 results",
            default_value: EnumUtil.GetDescription(SearchFallbackActions.Ignore),
            values: SEARCH_FALLBACK_ACTIONS);

        kfi_field_settings.AddListSetting(
            id: EXISTING_VALUE_ACTION,
            name: "Existing Value Action",
            description: "Action to perform when field already has a value",
            default_value: EnumUtil.GetDescription(ExistingValueActions.ReplaceExisting),
            values: EXISTING_VALUE_ACTIONS);

        kfi_field_settings.AddCheckBoxSetting(
            setting_id: DISPLAY_AS_LIST,
            name: "Display Results as List",
            description: "If checked, displays search results as a list.");

        // The default formats come from the handler; a null default becomes an empty string, so a
        // handler without a hidden default yields a field that returns no hidden data.
        kfi_field_settings.AddBrowseSetting(
            setting_id: DISPLAY_VALUE_FORMAT,
            name: "Display Value Format",
            description: "Specify the fields and formatting to use to return values for the selected item.",
            default_value: _searchHandler.DisplayFormatDefault ?? string.Empty);

        kfi_field_settings.AddBrowseSetting(
            setting_id: HIDDEN_VALUE_FORMAT,
            name: "Hidden Value Format",
            description: "Specify the fields and formatting to use to return values for the selected item into the Hidden KFI Partner field.",
            default_value: _searchHandler.HiddenValueDefault ?? string.Empty);

        // The text default of 200 matches the fallback that LoadKfiSearchSettings uses when the
        // value cannot be read as an integer.
        kfi_field_settings.AddTextSetting(
            setting_id: MAX_RESULTS,
            name: "Max Results",
            description: "The Maximum number of results to return.",
            default_value: $"{200}");

        _searchHandler.AppendSettingDefinitions(kfi_field_settings);

        kfi_field_settings.AddTextSetting(
            setting_id: SearchFormPosition,
            name: "Search Form Position",
            description: "");

        // The four hidden settings are never shown to the user; they keep the search window's last
        // layout between browses and are read by LoadSearchFormSettings.
        kfi_field_settings[SearchFormPosition].Visible = false;

        kfi_field_settings.AddTextSetting(
            setting_id: SearchFormSearchField,
            name: "Search Form - Search Field",
            description: "");

        kfi_field_settings[SearchFormSearchField].Visible = false;

        kfi_field_settings.AddTextSetting(
            setting_id: SearchFormSortField,
            name: "Search Form - Sort Field",
            description: "");

        kfi_field_settings[SearchFormSortField].Visible = false;

        kfi_field_settings.AddTextSetting(
            setting_id: SearchFormSortDirection,
            name: "Search Form - Sort Direction",
            description: "");

        kfi_field_settings[SearchFormSortDirection].Visible = false;

        return true;
    }

    /// <summary>
    /// The display format, hidden format and search expression open a property picker over the
    /// handler's type; every other browse setting is passed to the handler with a freshly created
    /// client. Exceptions are logged and reported to the user but not rethrown, so the setting
    /// keeps its old value.
    /// </summary>
    internal void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
    {
        try
        {
            var current_setting_id = e.CurrentSetting.Id;
            if (current_setting_id == DISPLAY_VALUE_FORMAT || current_setting_id == HIDDEN_VALUE_FORMAT || current_setting_id == SEARCH_EXPRESSION)
            {
                var options = LoadKfiSearchSettings(e.Context, e.ActionSettings);

                // The current text is handed to the picker so it opens with the value already
                // stored.
                var initial_text = e.ActionSettings[e.CurrentSetting.Id].Value;
                var search_type = ResolveSearchType(e.CurrentSetting.Id);
                var prefix = "{";
                var suffix = ResolveSuffix(e.CurrentSetting.Id);

                // A null type from the handler means no picker opens and NewValue stays unset, so
                // the setting is left unchanged.
                if (search_type != null)
                {
                    using var frm_choose_fields = new ChoosePropertyItemsForm(search_type, prefix, suffix, initial_text);
                    frm_choose_fields.FormName = $"{search_type.Name} Placeholders";

                    // Only an OK result writes the picker's string back; closing it any other way
                    // keeps the old value.
                    if (frm_choose_fields.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        e.NewValue = frm_choose_fields.ReturnString;
                }
            }
            else
            {
                // If no client can be created, the browse is cancelled before the handler is
                // called.
                if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
                {
                    e.Cancel = true;
                    return;
                }

                _searchHandler.OnSettingBrowsing(sender,e,client);
            }
        }
        catch (Exception ex)
        {
            e.Context.Logger.LogWarning(ex, ex.Message);
            e.Context.LogUserErrorMessage($"OnSettingBrowsing Ex: {ex.Message}");
        }
    }

    /// <summary>
    /// Format settings pick from the type shown in results, while the search expression picks from
    /// the type that queries run against; both types come from the handler.
    /// </summary>
    private Type ResolveSearchType(string setting_id)
    {
        switch (setting_id)
        {
            case DISPLAY_VALUE_FORMAT:
            case HIDDEN_VALUE_FORMAT:
                return _searchHandler.DisplayAndHiddenSearchType;
            case SEARCH_EXPRESSION:
                return _searchHandler.PrimaryAndFallbackSearchType;
            default:
            {
                return null;
            }
        }
    }

    /// <summary>
    /// The suffix is passed to the picker with the "{" prefix. Format settings get a bare closing
    /// brace, while the search expression gets a closing brace followed by a contains clause whose
    /// "&lt;&lt;F?&gt;&gt;" part is passed as-is.
    /// </summary>
    private string ResolveSuffix(string setting)
    {
        switch (setting)
        {
            case DISPLAY_VALUE_FORMAT:
            case HIDDEN_VALUE_FORMAT:
                {
                    return "}";
                }
            case SEARCH_EXPRESSION:
                {
                    return "} contains {<<F?>>}";
                }
            default:
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Placeholders are resolved in both formats when loading.
    /// ExecutePrimaryQuery and the search window resolve the expression before parsing it.
    /// </summary>
    public static KfiSearchSettings LoadKfiSearchSettings(IContext context, ISettings action_settings) =>
        new()
        {
            SearchExpression = action_settings[SEARCH_EXPRESSION].Value,
            MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200),
            PrimarySearchResultType = EnumUtil.GetValue<SearchResultTypes>(action_settings[SEARCH_RESULT_TYPE].Value),
            SearchFallbackAction = EnumUtil.GetValue<SearchFallbackActions>(action_settings[SEARCH_FALLBACK_ACTION].Value),
            ExistingValueAction = EnumUtil.GetValue<ExistingValueActions>(action_settings[EXISTING_VALUE_ACTION].Value),
            DisplayAsList = action_settings[DISPLAY_AS_LIST].Checked,
            DisplayValueFormat = context.ReplacePlaceholders(action_settings[DISPLAY_VALUE_FORMAT].Value),
            HiddenValueFormat = context.ReplacePlaceholders(action_settings[HIDDEN_VALUE_FORMAT].Value),
            SearchFormSettings = LoadSearchFormSettings(action_settings),
        };

    /// <summary>
    /// FormPosition receives the setting object itself rather than its value, so the search window
    /// can read and update the stored position directly.
    /// </summary>
    private static SearchFormSettings LoadSearchFormSettings(ISettings action_settings) =>
        new()
        {
            FormPosition = action_settings[SearchFormPosition],
            SearchField = action_settings[SearchFormSearchField].Value,
            SortField = action_settings[SearchFormSortField].Value,
            SortOrder = ParseSortOrder(action_settings[SearchFormSortDirection].Value),
        };

    /// <summary>
    /// Matching is exact and case-sensitive against the enum names; any other text, including an
    /// empty or null value, gives None. For example, "Descending" maps to Descending, but
    /// "descending" maps to None.
    /// </summary>
    private static SortOrder ParseSortOrder(string sort_order) =>
        sort_order switch
        {
            nameof(SortOrder.Ascending) => SortOrder.Ascending,
            nameof(SortOrder.Descending) => SortOrder.Descending,
            _ => SortOrder.None,
        };

    /// <summary>
    /// Only the search-form state is written back; the other loaded values were read from settings
    /// and are not saved from here.
    /// </summary>
    private void SaveKfiSearchSettings(KfiSearchSettings settings, ISettings action_settings)
    {
        SaveSearchFormSettings(settings.SearchFormSettings, action_settings);
    }

    /// <summary>
    /// The form position is not written here; the window works on that setting object directly.
    /// </summary>
    private void SaveSearchFormSettings(SearchFormSettings settings, ISettings action_settings)
    {
        action_settings[SearchFormSearchField].Value = settings.SearchField;
        action_settings[SearchFormSortField].Value = settings.SortField;
        action_settings[SearchFormSortDirection].Value = SortOrderToString(settings.SortOrder);
    }

    /// <summary>
    /// This is the inverse of ParseSortOrder: None, or any other value, is stored as null, which
    /// reads back as None.
    /// </summary>
    private static string SortOrderToString(SortOrder sort_order) =>
        sort_order switch
        {
            SortOrder.Ascending => nameof(SortOrder.Ascending),
            SortOrder.Descending => nameof(SortOrder.Descending),
            _ => null,
        };

    #endregion

    #region IKfiBrowse

    /// <summary>
    /// The raw setting is checked before placeholders are replaced, so any non-empty hidden format
    /// counts as returning hidden data.
    /// </summary>
    public ActionResult FieldReturnsHiddenData(
        IContext context,
        ISettings connection_settings,
        ISettings kfi_field_settings,
        out bool returns_hidden_data)
    {
        returns_hidden_data = !string.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);
        return ActionResult.Success;
    }

    /// <summary>
    /// A checked Display Results as List makes the field a choose-from-list field; otherwise it is
    /// plain text.
    /// </summary>
    public ActionResult GetKfiFieldType(
        IContext context,
        ISettings connection_settings,
        ISettings kfi_field_settings,
        out KfiFieldTypes field_type)
    {
        field_type = kfi_field_settings[DISPLAY_AS_LIST].Checked 
            ? KfiFieldTypes.ChooseFromList 
            : KfiFieldTypes.Text;

        return ActionResult.Success;
    }

    /// <summary>
    /// Runs the same lookup path as ShowBrowseDialog but never saves the search-form state. A
    /// failed client creation, or any exception, ends as CriticalError after logging.
    /// </summary>
    public ActionResult GetFieldValues(
        IContext context,
        ISettings connection_settings,
        ISettings kfi_field_settings,
        List<string> display_values,
        List<string> hidden_values)
    {
        try
        {
            if (!_connector.CreateClient(context,connection_settings,out var client))
                return ActionResult.CriticalError;

            var settings = LoadKfiSearchSettings(context,kfi_field_settings);

            return PerformFieldBrowseOrLookup(
                context,
                client,
                settings,
                kfi_field_settings,
                display_values,
                hidden_values);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.Message);
            context.LogUserErrorMessage($"GetFieldValues Ex: {ex.Message}");
            return ActionResult.CriticalError;
        }
    }

    /// <summary>
    /// The search-form state in settings may have been changed by the search window, and it is
    /// saved only when the whole browse succeeds, so a cancelled or failed browse keeps the stored
    /// sort and search field.
    /// </summary>
    public ActionResult ShowBrowseDialog(
        IContext context,
        ISettings connection_settings,
        ISettings kfi_field_settings,
        List<string> display_values,
        List<string> hidden_values)
    {
        try
        {
            if (!_connector.CreateClient(context,connection_settings,out var client))
                return ActionResult.CriticalError;

            var settings = LoadKfiSearchSettings(context,kfi_field_settings);

            var rtn_val = PerformFieldBrowseOrLookup(context,
                client,
                settings,
                kfi_field_settings,
                display_values,
                hidden_values);

            if (rtn_val == ActionResult.Success)
                SaveKfiSearchSettings(settings, kfi_field_settings);

            return rtn_val;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.Message);
            context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");
            return ActionResult.CriticalError;
        }
    }

    /// <summary>
    /// A field counts as already filled when its first display value is non-empty; only then does
    /// ExistingValueAction decide what runs. Results are formatted and copied into the caller's
    /// lists only on Success.
    /// </summary>
    public ActionResult PerformFieldBrowseOrLookup(
        IContext context,
        NetDocumentsClient client,
        KfiSearchSettings settings,
        ISettings action_settings,
        List<string> display_values,
        List<string> hidden_values)
    {
        IEnumerable<object> search_results = null;

        // Starting at Cancel means an ExistingValueAction value that matches no case returns
        // Cancel and leaves both lists untouched.
        var rtn_val = ActionResult.Cancel;

        if (!string.IsNullOrEmpty(display_values.FirstOrDefault()))
        {
            switch (settings.ExistingValueAction)
            {
                case ExistingValueActions.KeepExisting:
                    // Keeps the existing value by returning before either list is changed.
                    return ActionResult.Success;
                case ExistingValueActions.ReplaceExisting:
                    {
                        rtn_val = ExecutePrimaryQuery(
                            context,
                            client,
                            settings,
                            action_settings,
                            out search_results);
                        break;
                    }
                case ExistingValueActions.ShowAvailableItems:
                    {
                        rtn_val = ShowAvailableItems(
                            context,
                            client,
                            settings,
                            action_settings,
                            out search_results);
                        break;
                    }
                case ExistingValueActions.ShowSearchForm:
                    {
                        // The search window opens empty here, with no preloaded results.
                        rtn_val = ShowSearchForm(
                            context,
                            client,
                            settings,
                            action_settings,
                            initial_search_results: null,
                            out search_results);
                        break;
                    }
            }
        }
        else
        {
            rtn_val = ExecutePrimaryQuery(
                context,
                client,
                settings,
                action_settings,
                out search_results);
        }

        // Each result is formatted once with the display format and once with the hidden format,
        // then the pairs are sorted by display text so hidden values stay aligned with their
        // display values. For example, display texts "Zeta" and "Alpha" become ["Alpha","Zeta"],
        // and the hidden list follows the same order.
        if (rtn_val == ActionResult.Success)
        {
            // Null results, such as from the Ignore fallback, become an empty list, so a
            // successful search with nothing found clears the display values.
            var formatted_values =
                search_results?.Select(i =>
                        new Tuple<string, string>(
                            ObjectPlaceholderReplacer.Replace(context, settings.DisplayValueFormat, i),
                            ObjectPlaceholderReplacer.Replace(context, settings.HiddenValueFormat, i)))
                    .OrderBy(formatted_value => formatted_value.Item1)
                .ToList() 
                ?? new List<Tuple<string,string>>();

            display_values.Clear();
            display_values.AddRange(formatted_values.Select(i => i.Item1));

            // Without a hidden format, the caller's hidden list is left as it was rather than
            // filled with empty strings.
            if (!string.IsNullOrEmpty(settings.HiddenValueFormat))
            {
                hidden_values.Clear();
                hidden_values.AddRange(formatted_values.Select(i => i.Item2));
            }
        }

        return rtn_val;
    }

    /// <summary>
    /// Runs the configured expression, then applies the result type. If the expression is empty or
    /// nothing is found, the fallback action decides the outcome. selected_items stays null unless
    /// a branch sets it.
    /// </summary>
    internal ActionResult ExecutePrimaryQuery(
        IContext context,
        NetDocumentsClient client,
        KfiSearchSettings settings,
        ISettings action_settings,
        out IEnumerable<object> selected_items)
    {
        selected_items = null;

        try
        {
            IEnumerable<object> rtn_val = null;
            // With an empty expression no lookup runs, rtn_val stays null, and control goes
            // straight to the fallback action.
            if (!string.IsNullOrEmpty(settings.SearchExpression))
            {
                // Placeholders are replaced before parsing, so context values become part of the
                // query text.
                var query = SearchParsing.ParseSearchExpression(context.ReplacePlaceholders(settings.SearchExpression));

                context.Logger.LogInformation("Executing primary query");

                var lookup_result = LookupItems(context, client, settings, action_settings, _searchHandler, query, out rtn_val);
                // A cancelled or failed lookup is returned as-is, and the fallback action is not
                // attempted.
                if (lookup_result != ActionResult.Success) return lookup_result;
            }

            if (rtn_val != null && rtn_val.Any())
            {
                switch (settings.PrimarySearchResultType)
                {
                    // FirstItem returns only the first result in the handler's order; sorting
                    // happens later in PerformFieldBrowseOrLookup.
                    case SearchResultTypes.FirstItem:
                        context.Logger.LogInformation("Returning first item");
                        selected_items = rtn_val.Take(1);
                        return ActionResult.Success;
                    case SearchResultTypes.AllItems:
                    default:
                        {
                            context.Logger.LogInformation("Returning all items");
                            // With more than one result and no list display, the user picks in the
                            // search window preloaded with those results. For example, three
                            // results with DisplayAsList off open the window, while a single
                            // result is returned directly.
                            if (!settings.DisplayAsList && rtn_val.Count() > 1)
                            {
                                return ShowSearchForm(
                                    context, client, settings, action_settings
                                    , rtn_val, out selected_items);
                            }

                            selected_items = rtn_val;
                            return ActionResult.Success;
                        }
                }
            }

            // Reached when the expression is empty or the lookup returned null or no items.
            switch (settings.SearchFallbackAction)
            {
                // This fallback goes through ShowAvailableItems, which runs the lookup again with
                // the same expression.
                case SearchFallbackActions.ShowAvailableItems:
                    {
                        return ShowAvailableItems(context, client, settings, action_settings, out selected_items);
                    }
                case SearchFallbackActions.ShowSearchForm:
                    {
                        return ShowSearchForm(context, client, settings, action_settings, null, out selected_items);
                    }
                // Ignore, or any unmatched value, returns Success with selected_items still null,
                // which the caller turns into empty lists.
                case SearchFallbackActions.Ignore:
                default:
                    {
                        context.Logger.LogInformation("No items to return");
                        return ActionResult.Success;
                    }
            }
        }
        catch (AggregateException aex)
        {
            // The first cancelled inner exception ends the loop with Cancel. Errors listed before
            // it are logged and reported first, while those after it are not seen. Only when no
            // inner exception is a cancellation does the result become CriticalError.
            foreach (var ex in aex.Flatten().InnerExceptions)
                if (ex is OperationCanceledException)
                {
                    context.Logger.LogInformation(ex.Message);
                    return ActionResult.Cancel;
                }
                else
                {
                    context.Logger.LogWarning(ex, ex.Message);
                    context.LogUserErrorMessage($"ExecutePrimaryQuery Ex: {ex.Message}");
                }

            return ActionResult.CriticalError;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.Message);
            context.LogUserErrorMessage($"ExecutePrimaryQuery Ex: {ex.Message}");
            return ActionResult.CriticalError;
        }
    }

    /// <summary>
    /// Unlike ExecutePrimaryQuery, this does not check for an empty expression; whatever the parser
    /// returns is passed to the handler. In list mode every result is returned, even when there are
    /// none; otherwise the search window opens preloaded.
    /// </summary>
    internal ActionResult ShowAvailableItems(
        IContext context,
        NetDocumentsClient client,
        KfiSearchSettings settings,
        ISettings action_settings,
        out IEnumerable<object> selected_items)
    {
        selected_items = null;

        try
        {
            IEnumerable<object> search_results = null;

            context.Logger.LogInformation("Searching for available items");

            var query = SearchParsing.ParseSearchExpression(context.ReplacePlaceholders(settings.SearchExpression));

            var lookup_result = LookupItems(context, client, settings, action_settings, _searchHandler, query, out search_results);
            if (lookup_result != ActionResult.Success) return lookup_result;

            if (settings.DisplayAsList)
            {
                context.Logger.LogInformation("Returning results as list");
                selected_items = search_results;
                return ActionResult.Success;
            }

            return ShowSearchForm(context, client, settings, action_settings, search_results, out selected_items);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.Message);
            context.LogUserErrorMessage($"ShowAvailableItems Ex: {ex.Message}");
            return ActionResult.CriticalError;
        }
    }

    /// <summary>
    /// Asks the handler for a new view model on each call, so each window starts from the handler's
    /// defaults.
    /// </summary>
    private SearchWindowViewModel GenerateSearchViewModel() => _searchHandler.GenerateSearchViewModel();

    /// <summary>
    /// Prepares a view model for the static overload. Initial results are loaded only when there is
    /// at least one, so an empty or null set leaves the handler's default items in place.
    /// </summary>
    internal ActionResult ShowSearchForm(
        IContext context,
        NetDocumentsClient client,
        KfiSearchSettings settings,
        ISettings action_settings,
        IEnumerable<object> initial_search_results,
        out IEnumerable<object> selected_items)
    {
        selected_items = null;

        try
        {
            var view_model = GenerateSearchViewModel();

            if (initial_search_results != null && initial_search_results.Any())
                view_model.Items = new ObservableCollection<object>(initial_search_results.ToList());

            // Refresh is switched off on every view model built here, whether or not results were
            // preloaded.
            view_model.AllowRefresh = false;

            return ShowSearchForm(context, client, settings, action_settings, view_model, _searchHandler, out selected_items);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.Message);
            context.LogUserErrorMessage($"ShowSearchForm Ex: {ex.Message}");
            return ActionResult.CriticalError;
        }
    }

    /// <summary>
    /// The settings parameter may be null, and every use of it is null-conditional. Queries the
    /// user runs in the window go back through LookupItems via the presenter's SearchFunction,
    /// using the same client, settings and handler.
    /// </summary>
    internal static ActionResult ShowSearchForm(
        IContext context,
        NetDocumentsClient client,
        KfiSearchSettings settings,
        ISettings action_settings,
        SearchWindowViewModel view_model,
        ISearchHandler search_handler,
        out IEnumerable<object> selected_items)
    {
        selected_items = null;

        try
        {
            var query = SearchParsing.ParseSearchExpression(context.ReplacePlaceholders(settings?.SearchExpression));

            var presenter = new SearchWindowPresenter<SearchWindowViewModel>(context.Logger, view_model, settings?.SearchFormSettings, query);

            // A failed or cancelled lookup gives the presenter null instead of throwing;
            // LookupItems has already logged the cause.
            presenter.SearchFunction = (new_query, _) =>
            {
                var lookup_result = LookupItems(context, client, settings, action_settings, search_handler, new_query, out var search_results);
                if (lookup_result == ActionResult.Success)
                    return search_results;

                return null;
            };

            context.Logger.LogInformation($"Showing {view_model.WindowTitle} Window");

            // The dialog result is compared with true, so both false and null are treated as not
            // accepted and return Cancel.
            if (DialogUtil.ShowSearchWindow(
                context,
                presenter,
                settings?.SearchFormSettings?.FormPosition,
                out object dialog_search_result) == true)
            {
                // The chosen search and sort fields fall back to their previous values when
                // nothing is selected, but the sort order resets to None when there is no sort
                // member. For example, a previous Name/Descending with no sort member selected
                // becomes Name/None.
                if (settings?.SearchFormSettings != null)
                {
                    settings.SearchFormSettings.SearchField = view_model.SelectedSearchField?.Name
                        ?? settings.SearchFormSettings.SearchField;
                    settings.SearchFormSettings.SortField = view_model.SortingDisplayMember?.Name
                        ?? settings.SearchFormSettings.SortField;
                    settings.SearchFormSettings.SortOrder = view_model.SortingDisplayMember?.SortOrder
                        ?? SortOrder.None;
                }

                // The window returns a single selection, which is wrapped so callers can treat it
                // like any other result set.
                selected_items = new object[] { dialog_search_result };
                return ActionResult.Success;
            }

            return ActionResult.Cancel;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.Message);
            context.LogUserErrorMessage($"ShowSearchForm Ex: {ex.Message}");
            return ActionResult.CriticalError;
        }
    }

    /// <summary>
    /// Blocks on the handler's async lookup so the synchronous action interface can use it. On
    /// Success the results may still be null; the caller decides how to handle that.
    /// </summary>
    private static ActionResult LookupItems(
        IContext context,
        NetDocumentsClient client,
        KfiSearchSettings settings,
        ISettings action_settings,
        ISearchHandler search_handler,
        SearchExpression query,
        out IEnumerable<object> search_results)
    {
        // The log shows the raw expression before placeholders are replaced, or "default" when
        // settings or the expression is null.
        context.Logger.LogInformation($"Executing query: {settings?.SearchExpression ?? "default"}");

        search_results = null;

        try
        {
            search_results = search_handler
                .LookupItems(context, client, settings, action_settings, query)
                .GetAwaiter()
                .GetResult();

            // Count walks the whole result sequence once for logging; null results are logged as
            // 0.
            context.Logger.LogInformation($"Search returned {search_results?.Count() ?? 0} result(s)");
            return ActionResult.Success;
        }
        catch (AggregateException aex)
        {
            // Handled in the same way as in ExecutePrimaryQuery: the first cancellation returns
            // Cancel, and the inner errors before it are logged and reported.
            foreach (var ex in aex.Flatten().InnerExceptions)
                if (ex is OperationCanceledException)
                {
                    context.Logger.LogInformation(ex.Message);
                    return ActionResult.Cancel;
                }
                else
                {
                    context.Logger.LogWarning(ex, ex.Message);
                    context.LogUserErrorMessage($"LookupItems Ex: {ex.Message}");
                }

            return ActionResult.CriticalError;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.Message);
            context.LogUserErrorMessage($"LookupItems Ex: {ex.Message}");
            return ActionResult.CriticalError;
        }
    }

    #endregion

    /// <summary>
    /// The enum descriptions, in enum value order, are the choices offered in the list settings;
    /// LoadKfiSearchSettings maps the stored description back to the enum with EnumUtil.GetValue.
    /// </summary>
    private static readonly string[] SEARCH_RESULT_TYPES =
        Enum.GetValues(typeof(SearchResultTypes))
            .Cast<SearchResultTypes>()
            .Select(i => EnumUtil.GetDescription(i))
            .ToArray();

    private static readonly string[] SEARCH_FALLBACK_ACTIONS =
        Enum.GetValues(typeof(SearchFallbackActions))
            .Cast<SearchFallbackActions>()
            .Select(i => EnumUtil.GetDescription(i))
            .ToArray();

    private static readonly string[] EXISTING_VALUE_ACTIONS =
        Enum.GetValues(typeof(ExistingValueActions))
            .Cast<ExistingValueActions>()
            .Select(i => EnumUtil.GetDescription(i))
            .ToArray();


    /// <summary>
    /// These strings are the keys under which values are stored and looked up, so changing one
    /// leaves values already saved under the old key unread.
    /// </summary>
    private const string SEARCH_EXPRESSION        = "SearchExpression";
    private const string SEARCH_RESULT_TYPE       = "SearchResultType";
    private const string SEARCH_FALLBACK_ACTION   = "SearchFallbackAction";
    private const string EXISTING_VALUE_ACTION    = "ExistingValueAction";
    private const string DISPLAY_AS_LIST          = "DisplayAsList";
    private const string DISPLAY_VALUE_FORMAT     = "DisplayValueFormat";
    private const string HIDDEN_VALUE_FORMAT      = "HiddenValueFormat";
    private const string MAX_RESULTS              = "MaxResults";

    /// <summary>
    /// Keys of the hidden settings that hold the search window's position, search field, sort field
    /// and sort direction.
    /// </summary>
    private const string SearchFormPosition      = "SearchFormPosition";
    private const string SearchFormSearchField   = "SearchFormSearchField";
    private const string SearchFormSortField     = "SearchFormSortField";
    private const string SearchFormSortDirection = "SearchFormSortDirection";
}
