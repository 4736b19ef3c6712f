/*
 * Runs a configurable search as a KFI browse action. It declares the per-field search settings,
 * reads them back into a TSettings object, runs queries through the injected search handler
 * against a Leap client, and writes the chosen items into the display and hidden value lists.
 * GetFieldValues and ShowBrowseDialog each create a client, load settings and call
 * PerformFieldBrowseOrLookup. That method picks between ExecutePrimaryQuery, ShowAvailableItems
 * and ShowSearchForm based on the existing field value and the fallback setting. Every query,
 * including those the search window sends back, goes through LookupItems. Search window choices
 * are copied into the loaded options, and only ShowBrowseDialog saves them, after a successful
 * browse.
 */
using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Leap.Client.Properties;
using PriraTor.Connectors.Leap.Common;
using PriraTor.Connectors.Leap.Common.Search;
using PriraTor.Connectors.Leap.UI;
using PriraTor.Connectors.Leap.UI.Forms;
using PriraTor.Connectors.Leap.UI.WPF;
using PriraTor.Connectors.Leap.UI.WPF.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Search.Parsing;
using PriraTor.Integrations.Authentication.Abstractions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Connectors.Leap.Client.Actions;

/// <summary>
/// TSettings needs new() so LoadSearchSettings can build it; the handler supplies the searchable
/// types, the view model, any extra settings and the actual lookup.
/// </summary>
internal class Search<TSettings> : IKfiBrowse where TSettings : SearchSettings, new()
{
    /// <summary>
    /// Used only to create a Leap client at the start of each GetFieldValues or ShowBrowseDialog
    /// call.
    /// </summary>
    private readonly Connector _connector;

    /// <summary>
    /// Delegates handler-specific parts: setting definitions, settings loading, search types,
    /// window view model and the async item lookup.
    /// </summary>
    private readonly ISearchHandler<TSettings> _searchHandler;

    /// <summary>
    /// Created once in the constructor and reused by every ParseSearchQuery call on this instance.
    /// </summary>
    private readonly SearchParser _searchParser;

    /// <summary>
    /// Descriptions of every SearchResultTypes value, offered as list choices; LoadSearchSettings
    /// turns the stored text back into the enum through EnumUtil.GetValue.
    /// </summary>
    private static readonly string[] SEARCH_RESULT_TYPES = Enum
        .GetValues(typeof(SearchResultTypes))
        .Cast<SearchResultTypes>()
        .Select(i => i.GetDescription())
        .ToArray();

    /// <summary>
    /// List choices for what ExecutePrimaryQuery does when the primary query finds nothing.
    /// </summary>
    private static readonly string[] SEARCH_FALLBACK_ACTIONS = Enum
        .GetValues(typeof(SearchFallbackActions))
        .Cast<SearchFallbackActions>()
        .Select(i => i.GetDescription())
        .ToArray();

    /// <summary>
    /// List choices for how PerformFieldBrowseOrLookup treats a field whose first display value is
    /// already set.
    /// </summary>
    private static readonly string[] EXISTING_VALUE_ACTIONS = Enum
        .GetValues(typeof(ExistingValueActions))
        .Cast<ExistingValueActions>()
        .Select(i => i.GetDescription())
        .ToArray();

    /// <summary>
    /// The setting keys below are shared by SettingDefinitions, LoadSearchSettings and the browse
    /// handlers, so each must stay identical across them.
    /// </summary>
    private const string SEARCH_EXPRESSION = "SearchExpression";

    private const string SEARCH_RESULT_TYPE = "SearchResultType";

    private const string SEARCH_FALLBACK_ACTION = "SearchFallbackAction";

    private const string EXISTING_VALUE_ACTION = "ExistingValueAction";

    private const string DISPLAY_AS_LIST = "DisplayAsList";

    private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";

    private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";

    /// <summary>
    /// Defined with default text "200", and read back with 200 as the fallback value.
    /// </summary>
    private const string MAX_RESULTS = "MaxResults";

    /// <summary>
    /// Both dependencies are required; a null either way throws ArgumentNullException before any
    /// setting is defined.
    /// </summary>
    public Search(Connector connector, ISearchHandler<TSettings> search_handler)
    {
        _connector = connector ?? throw new ArgumentNullException(nameof(connector));

        _searchHandler = search_handler ?? throw new ArgumentNullException(nameof(search_handler));

        _searchParser = new SearchParser();
    }

    /// <summary>
    /// Registers the base settings, lets the handler append its own after them, hooks browse events
    /// for the placeholder picker, then adds the search form options with an empty prefix and
    /// returns their result.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
        kfi_field_settings.AddBrowseSetting(
            SEARCH_EXPRESSION,
            "Search Expression",
            "The Search expression to use.",
            ConnectorBrowseButtons.None,
            ConnectorEditModes.None);

        kfi_field_settings.AddListSetting(
            SEARCH_RESULT_TYPE,
            "Primary Search Result Type",
            "Select return type for search results when using the Primary query",
            ConnectorEditModes.Insert,
            SearchResultTypes.AllItems.GetDescription(),
            SEARCH_RESULT_TYPES);

        kfi_field_settings.AddListSetting(
            SEARCH_FALLBACK_ACTION,
            "Search Fallback Action",
            "What to do when search returns 0 results",
            ConnectorEditModes.Insert,
            SearchFallbackActions.Ignore.GetDescription(),
            SEARCH_FALLBACK_ACTIONS);

        kfi_field_settings.AddListSetting(
            EXISTING_VALUE_ACTION,
            "Existing Value Action",
            "Action to perform when field already has a value",
            ConnectorEditModes.Insert,
            ExistingValueActions.ReplaceExisting.GetDescription(),
            EXISTING_VALUE_ACTIONS);

        kfi_field_settings.AddCheckBoxSetting(
            DISPLAY_AS_LIST,
            "Display Results as List",
            "If checked, displays search results as a list.",
            "true",
            "false",
            false);

        kfi_field_settings.AddBrowseSetting(
            DISPLAY_VALUE_FORMAT,
            "Display Value Format",
            "Specify the fields and formatting to use to return values for the selected item. Eg, with 'Select Creditor' selected, '{FileAs}||{Reference}' will return the Creditors values \"ABC Pty Ltd||ABCPTYLTD\".",
            ConnectorBrowseButtons.None,
            ConnectorEditModes.None);

        kfi_field_settings.AddBrowseSetting(
            HIDDEN_VALUE_FORMAT,
            "Hidden Value Format",
            "Specify the fields and formatting to use to return values for the selected item into the Hidden KFI Partner field. Eg, with 'Select Creditor' selected, '{FileAs}||{Reference}' will return the Creditors values \"ABC Pty Ltd||ABCPTYLTD\".",
            ConnectorBrowseButtons.None,
            ConnectorEditModes.None);

        // The interpolated default produces the text "200"; Int32 validation keeps ValueAsInt32 in
        // LoadSearchSettings readable.
        kfi_field_settings.AddTextSetting(
            MAX_RESULTS,
            "Max Results",
            "The Maximum number of results to return.",
            ConnectorTextBoxValidations.Int32,
            $"{200}");

        // Handler settings come after the base ones, so they appear below them in the field
        // settings.
        _searchHandler.AppendSettingDefinitions(context, kfi_field_settings);

        // Browse-type settings raise this event, which opens the property picker for the
        // expression and format settings.
        kfi_field_settings.SettingBrowsing += OnSettingBrowsing;

        // The empty prefix must match the prefix used by SearchFormOptions.Load and Save later in
        // this class.
        return SearchFormOptions.SettingDefinitions(context, kfi_field_settings, "");
    }

    /// <summary>
    /// Picks the type whose properties the picker lists: the format settings use the display type,
    /// the expression uses the primary query type, and any other id gives null so no picker is
    /// shown.
    /// </summary>
    private Type? ResolveSearchType(string setting_id) => setting_id switch
    {
        DISPLAY_VALUE_FORMAT or HIDDEN_VALUE_FORMAT => _searchHandler.DisplayAndHiddenSearchType,
        SEARCH_EXPRESSION => _searchHandler.PrimaryAndFallbackSearchType,
        _ => null,
    };

    private void OnSettingBrowsing(object? sender, SettingBrowsingEventArgs e)
    {
        // Suffix handed to the picker together with the initial "{"; format placeholders only
        // close the brace, while the expression also appends a contains clause.
        string ResolveSuffix(string setting) => setting switch
        {
            DISPLAY_VALUE_FORMAT or HIDDEN_VALUE_FORMAT => "}",
            SEARCH_EXPRESSION => "} contains {<<F?>>}",
            _ => "",
        };

        try
        {
            var search_options = LoadSearchSettings(e.Context, e.ActionSettings);

            // The setting's current text is passed to the picker as its starting field value.
            var field_name = e.ActionSettings[e.CurrentSetting.Id].Value;

            var search_type = ResolveSearchType(e.CurrentSetting.Id);

            var initial_value = "{";

            var suffix = ResolveSuffix(e.CurrentSetting.Id);

            // A null type leaves e.NewValue unset, so the setting keeps its value.
            if (search_type is not null)
            {
                // The using declaration disposes the form when the block ends, whether or not the
                // user confirmed.
                using var form = new ChoosePropertyItemsForm(search_type, initial_value, suffix, field_name)
                {
                    FormName = $"{search_type.Name} Placeholders"
                };

                // Only OK writes the built string back; cancelling leaves the setting unchanged.
                if (form.ShowDialog() == DialogResult.OK)
                {
                    e.NewValue = form.ReturnString;
                }
            }
        }
        catch (Exception ex)
        {
            // Failures are logged and shown to the user instead of propagating into the settings
            // UI.
            e.Context.Logger.LogWarning(ex, ex.ToString());

            e.Context.LogUserErrorMessage($"OnSettingBrowsing Ex: {ex.Message}");
        }
    }

    /// <summary>
    /// Builds TSettings from the stored settings. The two format strings have placeholders replaced
    /// now, but SearchExpression stays raw and is replaced at each query. The handler's
    /// LoadAdditionalSettings gets the final say.
    /// </summary>
    private TSettings LoadSearchSettings(IContext context, ISettings action_settings)
    {
        var settings = new TSettings
        {
            SearchExpression = action_settings[SEARCH_EXPRESSION].Value,

            MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200),

            PrimarySearchResultType = EnumUtil.GetValue<SearchResultTypes>(action_settings[SEARCH_RESULT_TYPE].Value),

            SearchFallbackAction = EnumUtil.GetValue<SearchFallbackActions>(action_settings[SEARCH_FALLBACK_ACTION].Value),

            ExistingValueAction = EnumUtil.GetValue<ExistingValueActions>(action_settings[EXISTING_VALUE_ACTION].Value),

            DisplayAsList = action_settings[DISPLAY_AS_LIST].Checked,

            DisplayValueFormat = context.ReplacePlaceholders(action_settings[DISPLAY_VALUE_FORMAT].Value),

            HiddenValueFormat = context.ReplacePlaceholders(action_settings[HIDDEN_VALUE_FORMAT].Value),

            SearchFormOptions = LoadSearchFormOptions(context, action_settings)
        };

        // The handler's return value is used as-is, so it may fill in or swap the settings object.
        return _searchHandler.LoadAdditionalSettings(context, action_settings, settings);
    }

    /// <summary>
    /// Fresh options filled from the settings under the same empty prefix used by
    /// SettingDefinitions and SaveSearchSettings.
    /// </summary>
    private SearchFormOptions LoadSearchFormOptions(IContext context, ISettings action_settings)
    {
        var search_form_options = new SearchFormOptions();

        search_form_options.Load(context, action_settings, "");

        return search_form_options;
    }

    /// <summary>
    /// Blank or whitespace text gives null rather than a parsed element; the null is passed on
    /// unchanged to the handler's lookup.
    /// </summary>
    private ISearchElement? ParseSearchQuery(string query)
    {
        return string.IsNullOrWhiteSpace(query) ? null : _searchParser.Parse(query);
    }

    /// <summary>
    /// Only the search form options are written back; the other search settings are not saved here.
    /// </summary>
    private void SaveSearchSettings(TSettings search_search_settings, IContext context, ISettings action_settings)
    {
        search_search_settings.SearchFormOptions.Save(context, action_settings, "");
    }

    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        // The field returns hidden data exactly when a hidden value format is set.
        returns_hidden_data = !string.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);

        return ActionResult.OK;
    }

    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
        // Checked gives ListExisting, unchecked gives ListNew.
        field_type = kfi_field_settings[DISPLAY_AS_LIST].Checked ? KfiFieldTypes.ListExisting : KfiFieldTypes.ListNew;

        return ActionResult.OK;
    }

    /// <summary>
    /// Same flow as ShowBrowseDialog, except search form choices are never saved afterwards.
    /// </summary>
    public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
        try
        {
            // A false result returns ProgramaticError with no logging here.
            if (!_connector.CreateClient(context, connection_settings, out var client))
            {
                // UI handled by _connector;

                return ActionResult.ProgramaticError;
            }

            var search_options = LoadSearchSettings(context, kfi_field_settings);

            return PerformFieldBrowseOrLookup(context, client, search_options, display_values, hidden_values);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());

            context.LogUserErrorMessage($"GetFieldValues Ex: {ex.Message}");

            return ActionResult.ProgramaticError;
        }
    }

    public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
        try
        {
            if (!_connector.CreateClient(context, connection_settings, out var client))
            {
                // UI handled by _connector;

                return ActionResult.ProgramaticError;
            }

            var search_options = LoadSearchSettings(context, kfi_field_settings);

            var result = PerformFieldBrowseOrLookup(context, client, search_options, display_values, hidden_values);

            // Saving only on OK keeps search field and sort changes from a cancelled or failed
            // browse out of the stored settings.
            if (result == ActionResult.OK)
            {
                SaveSearchSettings(search_options, context, kfi_field_settings);
            }

            return result;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());

            context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");

            return ActionResult.ProgramaticError;
        }
    }

    /// <summary>
    /// The field counts as having a value when its first display value is non-empty. The chosen
    /// path yields selected items, which are formatted into both lists.
    /// </summary>
    public ActionResult PerformFieldBrowseOrLookup(IContext context, LeapClient client, TSettings search_settings, List<string> display_values, List<string> hidden_values)
    {
        IReadOnlyCollection<object>? selected_items = null;
        // Starts as Cancel, so an ExistingValueAction not covered by the switch returns Cancel and
        // leaves both lists untouched.
        var result = ActionResult.Cancel;

        if (!string.IsNullOrEmpty(display_values.FirstOrDefault()))
        {
            switch (search_settings.ExistingValueAction)
            {
                // Returns before any query, leaving both lists exactly as passed in.
                case ExistingValueActions.KeepExisting:
                    // keep existing value;

                    return ActionResult.OK;

                case ExistingValueActions.ReplaceExisting:
                    result = ExecutePrimaryQuery(context, client, search_settings, out selected_items);
                    break;

                case ExistingValueActions.ShowAvailableItems:
                    result = ShowAvailableItems(context, client, search_settings, out selected_items);
                    break;

                case ExistingValueActions.ShowSearchForm:
                    result = ShowSearchForm(context, client, search_settings, null, out selected_items);
                    break;
            }
        }
        else
        {
            result = ExecutePrimaryQuery(context, client, search_settings, out selected_items);
        }

        if (result == ActionResult.OK)
        {
            // Each item is formatted twice and the pairs are sorted by display text. For example,
            // items formatting to ("B Ltd","2") and ("A Ltd","1") become display A Ltd, B Ltd and
            // hidden 1, 2, so hidden values stay aligned with display values.
            var formatted_selected_values = selected_items is null ? new List<Tuple<string, string>>() : selected_items
                .Select(i => new Tuple<string, string>(
                    ObjectPlaceholderReplacer.Replace(context.Logger, search_settings.DisplayValueFormat, i),
                    ObjectPlaceholderReplacer.Replace(context.Logger, search_settings.HiddenValueFormat, i)))
                .OrderBy(formatted_value => formatted_value.Item1)
                .ToList();

            // Cleared even when no items came back, so an Ignore fallback with zero results
            // empties the field.
            display_values.Clear();

            display_values.AddRange(formatted_selected_values.Select(i => i.Item1));

            // Without a hidden format the hidden list is left as passed in, instead of being
            // filled with empty strings.
            if (!string.IsNullOrEmpty(search_settings.HiddenValueFormat))
            {
                hidden_values.Clear();

                hidden_values.AddRange(formatted_selected_values.Select(i => i.Item2));
            }
        }

        return result;
    }

    internal ActionResult ExecutePrimaryQuery(IContext context, LeapClient client, TSettings search_settings, out IReadOnlyCollection<object>? selected_items)
    {
        selected_items = null;

        try
        {
            IReadOnlyCollection<object>? search_results = null;

            // An empty expression skips the lookup, so search_results stays null and the fallback
            // branch runs.
            if (!string.IsNullOrEmpty(search_settings.SearchExpression))
            {
                // Placeholders are resolved at query time from the current context, not when the
                // settings were loaded.
                var searchExpression = context.ReplacePlaceholders(search_settings.SearchExpression);

                var search_query = ParseSearchQuery(searchExpression);

                context.Logger.LogInformation($"Executing primary query");

                var result = LookupItems(context, client, search_settings, search_query, out search_results);

                if (result != ActionResult.OK)
                {
                    return result;
                }
            }

            if (search_results is not null && search_results.Any())
            {
                switch (search_settings.PrimarySearchResultType)
                {
                    case SearchResultTypes.FirstItem:
                        context.Logger.LogInformation($"Returning first item");

                        // Take(1) keeps the first item in the order the handler returned.
                        selected_items = search_results.Take(1).ToArray();

                        return ActionResult.OK;

                    case SearchResultTypes.AllItems:
                    default:
                        context.Logger.LogInformation($"Returning all items");

                        // Several results outside list mode open the search window with them
                        // preloaded so the user picks one. For example, 3 results with
                        // DisplayAsList false show the window, while 1 result is returned
                        // directly.
                        if (!search_settings.DisplayAsList && search_results.Count() > 1)
                        {
                            return ShowSearchForm(context, client, search_settings, search_results, out selected_items);
                        }
                        else
                        {
                            selected_items = search_results;

                            return ActionResult.OK;
                        }
                }
            }
            else
            {
                // Reached when the query returned null, no items, or was skipped because the
                // expression was empty.
                switch (search_settings.SearchFallbackAction)
                {
                    case SearchFallbackActions.ShowAvailableItems:
                        return ShowAvailableItems(context, client, search_settings, out selected_items);

                    case SearchFallbackActions.ShowSearchForm:
                        return ShowSearchForm(context, client, search_settings, null, out selected_items);

                    case SearchFallbackActions.Ignore:
                    default:
                        // selected_items stays null, which PerformFieldBrowseOrLookup turns into
                        // an empty list.
                        context.Logger.LogInformation($"No items to return");

                        // return ok (but with an empty list);

                        return ActionResult.OK;
                }
            }
        }
        catch (AggregateException agr_ex)
        {
            // The first OperationCanceledException among the flattened inner exceptions returns
            // Cancel. Exceptions before it have already been logged and shown, and later ones are
            // not examined.
            foreach (var ex in agr_ex.Flatten().InnerExceptions)
            {
                if (ex is OperationCanceledException)
                {
                    context.Logger.LogInformation(ex.Message);

                    return ActionResult.Cancel;
                }

                context.Logger.LogWarning(ex, ex.ToString());

                context.LogUserErrorMessage($"ExecutePrimaryQuery Ex: {ex.Message}");
            }

            return ActionResult.ProgramaticError;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());

            context.LogUserErrorMessage($"ExecutePrimaryQuery Ex: {ex.Message}");

            return ActionResult.ProgramaticError;
        }
    }

    /// <summary>
    /// Runs the expression and offers every result, without the primary result type or fallback
    /// rules; an empty expression gives a null query to the handler.
    /// </summary>
    internal ActionResult ShowAvailableItems(IContext context, LeapClient client, TSettings search_settings, out IReadOnlyCollection<object>? selected_items)
    {
        selected_items = null;

        try
        {
            context.Logger.LogInformation($"Searching for available items");

            var searchExpression = context.ReplacePlaceholders(search_settings.SearchExpression);

            var search_query = ParseSearchQuery(searchExpression);

            var result = LookupItems(context, client, search_settings, search_query, out var found_items);

            if (result != ActionResult.OK)
            {
                return result;
            }

            if (search_settings.DisplayAsList)
            {
                context.Logger.LogInformation($"Returning results as list");

                selected_items = found_items;

                return ActionResult.OK;
            }
            else
            {
                // Outside list mode the results are preloaded into the window; the user's single
                // choice becomes the selection.
                return ShowSearchForm(context, client, search_settings, found_items, out selected_items);
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());

            context.LogUserErrorMessage($"ShowAvailableItems Ex: {ex.Message}");

            return ActionResult.ProgramaticError;
        }
    }

    /// <summary>
    /// Opens the search window and returns the single confirmed item. Searches the user runs inside
    /// the window go back through LookupItems.
    /// </summary>
    internal ActionResult ShowSearchForm(
        IContext context,
        LeapClient client,
        TSettings search_settings,
        IEnumerable<object>? initial_search_results,
        out IReadOnlyCollection<object>? selected_items)
    {
        selected_items = null;

        try
        {
            var search_view_model = _searchHandler.GenerateSearchViewModel();

            // Items are preloaded only when some exist; otherwise the view model keeps what the
            // handler's GenerateSearchViewModel set.
            if (initial_search_results != null && initial_search_results.Any())
            {
                search_view_model.Items = [.. initial_search_results];
            }

            search_view_model.AllowRefresh = false;

            // The window starts with the configured expression parsed, or null when it is blank.
            var query_text = context.ReplacePlaceholders(search_settings?.SearchExpression);

            var search_query = ParseSearchQuery(query_text);

            var presenter = new SearchWindowPresenter<SearchWindowViewModel>(
                context.Logger,
                search_view_model,
                search_settings?.SearchFormOptions,
                search_query)
            {
                SearchFunction = ((new_query, force_refresh) =>
                {
                    // Returning null tells the presenter the lookup failed or was cancelled;
                    // errors were already logged by LookupItems.
                    if (LookupItems(context, client, search_settings!, new_query, out var search_results) == ActionResult.OK)
                    {
                        return search_results;
                    }
                    else
                    {
                        return null;
                    }
                })
            };

            context.Logger.LogInformation($"Showing {search_view_model.WindowTitle} Window");

            // Only a true result counts as confirmation; false or null falls through to Cancel.
            if (DialogUtil.ShowSearchWindow<object, SearchWindowViewModel>(
                presenter,
                context,
                search_settings?.SearchFormOptions?.FormPosition,
                out var selected_item) == true)
            {
                // The user's search field and sort choices replace the loaded options, keeping the
                // old field names when none was selected. The sort order resets to None without a
                // sort member. ShowBrowseDialog saves these on OK.
                if (search_settings is not null)
                {
                    search_settings.SearchFormOptions.SearchField = search_view_model.SelectedSearchField?.Name ?? search_settings.SearchFormOptions.SearchField;

                    search_settings.SearchFormOptions.SortField = search_view_model.SortingDisplayMember?.Name ?? search_settings.SearchFormOptions.SortField;

                    search_settings.SearchFormOptions.SortOrder = search_view_model.SortingDisplayMember?.SortOrder ?? SortOrder.None;
                }

                // The window yields one item, wrapped in a single-element collection for the
                // shared formatting step.
                selected_items = [selected_item];

                return ActionResult.OK;
            }
            else
            {
                return ActionResult.Cancel;
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());

            context.LogUserErrorMessage($"ShowSearchForm Ex: {ex.Message}");

            return ActionResult.ProgramaticError;
        }
    }

    /// <summary>
    /// Blocks on the handler's async lookup. GetAwaiter().GetResult() rethrows a failed task's
    /// exception directly, so the AggregateException branch only sees aggregates raised as such.
    /// </summary>
    internal ActionResult LookupItems(
        IContext context,
        LeapClient client,
        TSettings search_settings,
        ISearchElement query,
        out IReadOnlyCollection<object>? search_results)
    {
        // Logs the raw expression, or "default" when no settings object is present.
        context.Logger.LogInformation($"Executing query: {search_settings?.SearchExpression ?? $"default"}");

        search_results = null;

        try
        {
            search_results = _searchHandler.LookupItems(context, client, search_settings!, query)
                .GetAwaiter()
                .GetResult();

            // A null result from the handler is logged as 0 results and still returns OK.
            context.Logger.LogInformation($"Search returned {search_results?.Count() ?? 0} result(s)");

            return ActionResult.OK;
        }
        catch (AggregateException agr_ex)
        {
            // Same handling as in ExecutePrimaryQuery: the first cancellation found returns
            // Cancel, and any other exception gives ProgramaticError.
            foreach (var ex in agr_ex.Flatten().InnerExceptions)
            {
                if (ex is OperationCanceledException)
                {
                    context.Logger.LogInformation(ex.Message);

                    return ActionResult.Cancel;
                }

                context.Logger.LogWarning(ex, ex.ToString());

                context.LogUserErrorMessage($"LookupItems Ex: {ex.Message}");
            }

            return ActionResult.ProgramaticError;
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());

            context.LogUserErrorMessage($"LookupItems Ex: {ex.Message}");

            return ActionResult.ProgramaticError;
        }
    }
}
