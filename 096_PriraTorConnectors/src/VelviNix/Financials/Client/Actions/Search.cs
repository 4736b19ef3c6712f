/*
 * Implements a field lookup that searches the financials service and writes the chosen items into
 * a field's display and hidden value lists. SettingDefinitions registers the per-field settings,
 * and OnSettingBrowsing fills the field chooser and format settings from the result type's public
 * properties. GetFieldValuesAsync and ShowBrowseDialogAsync both run PerformLookupOrBrowse and
 * differ only in the dialog handler: the first never shows a window, and the second shows one
 * unless running routed or as a service. PerformLookupOrBrowse may finish from the automatic
 * search alone; otherwise it hands its results to the dialog, and ReplaceValuesWithSelectedItems
 * formats the final selection into both lists.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using Microsoft.Extensions.Logging;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using VelviNix.FinancialsApis;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions;

/// <summary>
/// Keeps no state between calls apart from the connector and search handler passed in.
/// TSearchParams builds the query, and TSearchResult supplies both the result rows and the property
/// names offered by the setting choosers.
/// </summary>
internal class Search<TSearchParams, TSearchResult> : IAsyncKfiBrowse
    where TSearchParams : class
{
    #region Setting constants

    /// <summary>
    /// Setting ids: the same key defines each setting and reads it back from the field settings, so
    /// a rename must keep both sides in step.
    /// </summary>
    private const string AUTO_SEARCH = "AutoSearch";
    private const string QUERY_RESULT_TYPE = "QueryResultType";
    private const string QUERY_FALLBACK_ACTION = "QueryFallbackAction";
    private const string EXISTING_VALUE_ACTION = "ExistingValueAction";
    private const string DISPLAY_AS_LIST = "DisplayAsList";
    private const string RESULTS_LIMIT = "ResultsLimit";
    private const string DISPLAY_FIELDS = "DisplayFields";
    private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
    private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";
    private const string FORM_POSITION = "FormPosition";

    #endregion

    #region Setting descriptions

    /// <summary>
    /// The Description texts are what the list settings offer and store; PerformLookupOrBrowse
    /// turns the stored text back into these values through EnumUtil.GetValue.
    /// </summary>
    private enum AutoSearchResultTypes
    {
        [Description("First Item")]
        FirstItem,

        [Description("All Items")]
        AllItems
    }

    /// <summary>
    /// Chosen when the automatic search finds nothing: Ignore clears the field and returns Ok,
    /// while ShowAvailableItems falls through to the search dialog.
    /// </summary>
    private enum AutoSearchFallbackActions
    {
        [Description("Ignore")]
        Ignore,

        [Description("Show Available Items")]
        ShowAvailableItems
    }

    /// <summary>
    /// Applied when the field's first display value is non-empty. KeepExisting returns before any
    /// client is created, ShowAvailableItems skips the automatic search and opens the dialog, and
    /// ReplaceExisting searches as if the field were empty.
    /// </summary>
    private enum ExistingValueActions
    {
        [Description("Keep Existing")]
        KeepExisting,

        [Description("Replace Existing")]
        ReplaceExisting,

        [Description("Show Available Items")]
        ShowAvailableItems
    }

    #endregion Setting descriptions

    public Search(Connector connector, ISearchHandler<TSearchParams, TSearchResult> search_handler)
    {
        // Both dependencies are required, so a null argument fails here rather than on first use.
        Connector = connector ?? throw new ArgumentNullException(nameof(connector));
        _searchHandler = search_handler ?? throw new ArgumentNullException(nameof(search_handler));
    }

    #region Constants

    /// <summary>
    /// Used both as the Results Limit setting's default text and as the default passed when that
    /// setting is read back.
    /// </summary>
    private const int DEFAULT_RESULTS_LIMIT = 50;
    /// <summary>
    /// Page size for paged searches; it also caps the page size when a results limit is set, so a
    /// limit of 20 asks for pages of 20 and a limit of 120 asks for pages of 50.
    /// </summary>
    private const int DEFAULT_PAGE_SIZE = 50;

    #endregion Constants

    public Connector Connector { get; }

    private ISearchHandler<TSearchParams, TSearchResult> _searchHandler { get; }

    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings,
        ISettings kfi_field_settings, out bool returns_hidden_data)
    {
        // Hidden data is reported exactly when an output format is set, which matches
        // ReplaceValuesWithSelectedItems adding hidden values only in that case.
        returns_hidden_data = !string.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);

        return ActionResult.Ok;
    }

    public async Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings,
        ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values,
        CancellationToken cancellation_token)
    {
        // No window can open on this path. Where the dialog would be shown, the ignore handler
        // returns an empty selection, so the field's values are cleared and Ok is returned.
        var search_dialog_handler = new IgnoreSearchDialogHandler<TSearchParams, TSearchResult>(context.Logger);

        return await PerformLookupOrBrowse(context, connection_settings, kfi_field_settings, search_dialog_handler,
            display_values, hidden_values,
            cancellation_token);
    }

    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings,
        out KfiFieldTypes field_type)
    {
        // Display As List turns the field into a drop-down; PerformLookupOrBrowse uses the same
        // flag to return all auto-search results without a dialog.
        field_type = kfi_field_settings[DISPLAY_AS_LIST].Checked ? KfiFieldTypes.DropdownField : KfiFieldTypes.NormalField;

        return ActionResult.Ok;
    }

    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        // The search handler registers its own query settings first, ahead of the shared lookup
        // settings below.
        _searchHandler.AddSettingsDefinitions(setting_definitions);

        // Each list offers the Description text of every enum member, in declaration order.
        var auto_search_result_types = Enum.GetValues(typeof(AutoSearchResultTypes))
            .Cast<AutoSearchResultTypes>()
            .Select(i => i.GetDescription());
        var auto_search_fallback_actions = Enum.GetValues(typeof(AutoSearchFallbackActions))
            .Cast<AutoSearchFallbackActions>()
            .Select(i => i.GetDescription());
        var existing_value_actions = Enum.GetValues(typeof(ExistingValueActions))
            .Cast<ExistingValueActions>()
            .Select(i => i.GetDescription());

        // Auto search is on by default; Query Result Type and Query Fallback Action take effect
        // only when it is on.
        setting_definitions.AddCheckBoxSetting(AUTO_SEARCH, "Auto Search",
            "Automatically search for result.", "true", "false", true);

        setting_definitions.AddListSetting(QUERY_RESULT_TYPE, "Query Result Type",
            "Select return type for auto search results", ConnectorEditModes.Add,
            AutoSearchResultTypes.FirstItem.GetDescription(), auto_search_result_types);

        setting_definitions.AddListSetting(QUERY_FALLBACK_ACTION, "Query Fallback Action",
            "Select fallback action to use when auto search has no results", ConnectorEditModes.Add,
            AutoSearchFallbackActions.Ignore.GetDescription(), auto_search_fallback_actions);

        setting_definitions.AddListSetting(EXISTING_VALUE_ACTION, "Existing Value Action",
            "Select action to use when field already has a value", ConnectorEditModes.Add,
            ExistingValueActions.KeepExisting.GetDescription(), existing_value_actions);

        setting_definitions.AddCheckBoxSetting(DISPLAY_AS_LIST, "Display As List",
            "Display search results in a drop down list, or leave unchecked to display in search form (default)",
            "true", "false", false);

        setting_definitions.AddTextSetting(RESULTS_LIMIT, "Results Limit",
            "Limit number of search results to be returned from the server for display as list (0 = No Limit).", ConnectorTextBoxValidations.ContainsDigitsOnly,
            DEFAULT_RESULTS_LIMIT.ToString(CultureInfo.InvariantCulture));


        setting_definitions.AddBrowseSetting(DISPLAY_FIELDS, "Display Fields",
                "Display these fields as search results columns.", ConnectorBrowseButtons.Select,
                ConnectorEditModes.None, "");

        setting_definitions.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format",
            "The format to use for the display value returned from the selected item (ie. \"{Description}\")",
            ConnectorBrowseButtons.Select,
            ConnectorEditModes.None, _searchHandler.DefaultDisplayValueFormat);

        setting_definitions.AddBrowseSetting(HIDDEN_VALUE_FORMAT, "Output Value Format",
            "The format to use for the output value returned from the selected item (ie. \"{BusinessRegisterNumber}\")",
            ConnectorBrowseButtons.Select,
            ConnectorEditModes.None, "");

        // Form Position is hidden from the user; the whole setting object is handed to
        // SearchDialogHandler in ShowBrowseDialogAsync.
        setting_definitions.AddTextSetting(FORM_POSITION, "Search Form Position", "", ConnectorTextBoxValidations.None,
            "");
        setting_definitions[FORM_POSITION].Visible = false;

        setting_definitions.SettingBrowsing += OnSettingBrowsing;

        return true;
    }

    /// <summary>
    /// Handles a Select click on one of the browse settings by listing TSearchResult's public
    /// property names in a multi-select chooser; other setting ids do nothing. Any exception is
    /// logged, shown to the user and sets Cancel on the event.
    /// </summary>
    private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
    {
        try
        {
            var setting_id = e.CurrentSetting.Id;

            switch (setting_id)
            {
                case DISPLAY_FIELDS:
                    {
                        e.Context.Logger.LogInformation("Getting object properties for display fields list");

                        var property_names =
                            typeof(TSearchResult).GetProperties().Select(property => property.Name).ToList();

                        if (e.Context.GetService<IFormTools>()
                            .ShowChooseFromListForm("Fields", "",
                                property_names, null, true, out var chosen_item_names,
                                null, e.Context.OwnerWindowHandle) == ActionResult.Ok)
                        {
                            // Replaces the whole value, so choosing Name and Code gives
                            // "Name,Code", which ShowBrowseDialogAsync later splits on commas.
                            e.NewValue = string.Join(",", chosen_item_names);
                        }

                        break;
                    }

                case DISPLAY_VALUE_FORMAT:
                case HIDDEN_VALUE_FORMAT:
                    {
                        e.Context.Logger.LogInformation("Getting object properties for placeholder names list");

                        var supplier_fields = typeof(TSearchResult).GetProperties()
                            .Select(property => property.Name)
                            .ToList();

                        if (e.Context.GetService<IFormTools>()
                                .ShowChooseFromListForm("Supplier Fields", "",
                                    supplier_fields, null, true, out var chosen_item_names,
                                    null, e.Context.OwnerWindowHandle) == ActionResult.Ok)
                        {
                            // Wraps each name in braces and appends the result to the current text
                            // with spaces, so "{Description}" plus Code and Name becomes
                            // "{Description} {Code} {Name}".
                            var placeholder_names =
                                chosen_item_names.Select(property_name => $"{{{property_name}}}").ToList();

                            e.NewValue += $" {string.Join(" ", placeholder_names)}";
                        }

                        break;
                    }
            }
        }
        catch (Exception e1)
        {
            e.Context.Logger.LogWarning(e1, e1.ToString());
            e.Context.LogUserErrorMessage(e1.Message);
            e.Cancel = true;
        }
    }

    public async Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings,
        ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values,
        CancellationToken cancellation_token)
    {
        ISearchDialogHandler<TSearchParams, TSearchResult> search_dialog_handler;

        // Routed or service runs get a handler that refuses to show a window and returns Error
        // whenever the lookup would need the dialog.
        if (context.RoutingMode || context.RunningAsService)
        {
            search_dialog_handler = new DisallowSearchDialogHandler<TSearchParams, TSearchResult>(context);
        }
        else
        {
            var localisation_helper = Connector.GetLocalisationHelper(context, connection_settings);
            // Empty entries are dropped, so "Name,,Code" yields two columns; an unset value leaves
            // returned_fields null.
            var returned_fields = kfi_field_settings[DISPLAY_FIELDS].Value?.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            var form_position_setting = kfi_field_settings[FORM_POSITION];

            search_dialog_handler =
                new SearchDialogHandler<TSearchParams, TSearchResult>(context, _searchHandler, localisation_helper, returned_fields, form_position_setting);
        }

        return await PerformLookupOrBrowse(context, connection_settings, kfi_field_settings, search_dialog_handler,
            display_values, hidden_values,
            cancellation_token);
    }

    /// <summary>
    /// Decides between returning values straight from an automatic search and asking the dialog
    /// handler. The existing-value check runs before the client is created, so KeepExisting needs
    /// no connection. The outer catch turns any failure into a logged user error and Error.
    /// </summary>
    private async Task<ActionResult> PerformLookupOrBrowse(IContext context,
        ISettings connection_settings, ISettings kfi_field_settings, ISearchDialogHandler<TSearchParams, TSearchResult> search_dialog_handler,
        List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
    {
        try
        {
            var auto_search = kfi_field_settings[AUTO_SEARCH].Checked;
            var result_type =
                EnumUtil.GetValue<AutoSearchResultTypes>(kfi_field_settings[QUERY_RESULT_TYPE].Value);
            var fallback_action = EnumUtil.GetValue<AutoSearchFallbackActions>(
                kfi_field_settings[QUERY_FALLBACK_ACTION].Value);
            var existing_value_action = EnumUtil.GetValue<ExistingValueActions>(
                kfi_field_settings[EXISTING_VALUE_ACTION].Value);
            var display_as_list = kfi_field_settings[DISPLAY_AS_LIST].Checked;
            var results_limit =
                kfi_field_settings[RESULTS_LIMIT].ValueAsInt32(DEFAULT_RESULTS_LIMIT);
            var display_value_format = kfi_field_settings[DISPLAY_VALUE_FORMAT].Value;
            var hidden_value_format = kfi_field_settings[HIDDEN_VALUE_FORMAT].Value;

            // Only the first display value counts as the field's current value; an empty list or
            // an empty first entry means the field is treated as blank.
            var show_available_items =
                display_values.Any() && !string.IsNullOrEmpty(display_values[0]);

            if (show_available_items && existing_value_action == ExistingValueActions.KeepExisting)
            {
                return ActionResult.Ok;
            }

            if (!Connector.CreateClient(context, connection_settings, out var client))
            {
                return ActionResult.Error;
            }

            // The cast yields null when the client is not disposable, and the using block then
            // disposes nothing.
            using (client as IDisposable)
            {
                var search_params = _searchHandler.GetSearchParamsFromSettings(context, kfi_field_settings);

                // Stays null when no automatic search runs, and the dialog handler then receives
                // null.
                List<TSearchResult> initial_search_results = null;

                // Auto search runs unless the field has a value and the existing-value action is
                // ShowAvailableItems, which goes straight to the dialog.
                if (auto_search && (!show_available_items || existing_value_action !=
                                    ExistingValueActions.ShowAvailableItems))
                {
                    try
                    {
                        // Case order matters: FirstItem is matched before the limit guard, so it
                        // requests a page size of 1 and loads only the first page, even when the
                        // limit is 0.
                        switch (result_type)
                        {
                            case AutoSearchResultTypes.FirstItem:
                            {
                                var paginated_search_results = _searchHandler.ExecuteSearchAsync(context, client,
                                    search_params, 1, cancellation_token);

                                context.Logger.LogTrace("Fetching first search result page only");

                                // Only the first page is loaded; Items is then copied, and a null
                                // Items gives an empty list.
                                await paginated_search_results.GetFirstPageAsync(cancellation_token);

                                initial_search_results = paginated_search_results.Items?.ToList() ??
                                                         new List<TSearchResult>();

                                break;
                            }
                            // A limit of 0 means no limit, so every page is loaded at
                            // DEFAULT_PAGE_SIZE.
                            case AutoSearchResultTypes.AllItems when results_limit == 0:
                            {
                                var paginated_search_results = _searchHandler.ExecuteSearchAsync(context, client,
                                    search_params, DEFAULT_PAGE_SIZE, cancellation_token);

                                context.Logger.LogDebug("Fetching all search result pages (no limit)");

                                initial_search_results =
                                    await paginated_search_results.ToListAsync(cancellation_token);

                                break;
                            }
                            // AllItems with a non-zero limit: for a limit of 120, pages of 50 are
                            // requested and ToListAsync receives 120 as its limit.
                            default:
                            {
                                var initial_page_size = Math.Min(DEFAULT_PAGE_SIZE, results_limit);

                                var paginated_search_results = _searchHandler.ExecuteSearchAsync(context, client,
                                    search_params, initial_page_size, cancellation_token);

                                context.Logger.LogDebug("Fetching all search results (limit is {ResultsLimit})",
                                    results_limit);

                                initial_search_results =
                                    await paginated_search_results.ToListAsync(results_limit, cancellation_token);
                                break;
                            }
                        }

                        context.Logger.LogInformation($"{initial_search_results.Count} results found");
                    }
                    catch (Exception e)
                    {
                        // A search failure is reported and returns Error before any field value
                        // has been changed.
                        context.Logger.LogWarning(e, e.ToString());
                        context.LogUserErrorMessage(e.Message);
                        return ActionResult.Error;
                    }

                    // With nothing found, Ignore clears both lists and returns Ok;
                    // ShowAvailableItems falls through to the dialog with the empty list.
                    if (initial_search_results.Count == 0)
                    {
                        if (fallback_action == AutoSearchFallbackActions.Ignore)
                        {
                            context.Logger.LogInformation("No items to return");

                            ReplaceValuesWithSelectedItems(Enumerable.Empty<TSearchResult>(), display_value_format,
                                hidden_value_format, display_values,
                                hidden_values);

                            return ActionResult.Ok;
                        }
                    }
                    else
                    {
                        // A single match is returned directly for either result type, so the
                        // dialog never opens for one hit.
                        if (initial_search_results.Count == 1)
                        {
                            context.Logger.LogInformation("Returning only item");

                            ReplaceValuesWithSelectedItems(initial_search_results, display_value_format,
                                hidden_value_format, display_values,
                                hidden_values);

                            return ActionResult.Ok;
                        }

                        if (result_type == AutoSearchResultTypes.FirstItem)
                        {
                            context.Logger.LogInformation("Returning first item");

                            ReplaceValuesWithSelectedItems(initial_search_results.Take(1), display_value_format,
                                hidden_value_format, display_values,
                                hidden_values);

                            return ActionResult.Ok;
                        }

                        // Several AllItems results fill the drop-down list directly; without
                        // Display As List they go to the dialog as its starting rows.
                        if (result_type == AutoSearchResultTypes.AllItems && display_as_list)
                        {
                            context.Logger.LogInformation("Returning all items");

                            ReplaceValuesWithSelectedItems(initial_search_results, display_value_format,
                                hidden_value_format, display_values,
                                hidden_values);

                            return ActionResult.Ok;
                        }
                    }
                }

                // Reached in four cases: auto search is off, it was skipped for an existing value,
                // it found nothing with the ShowAvailableItems fallback, or it found several
                // AllItems results for a field not shown as a list.
                var (action_result, selected_items) =
                    search_dialog_handler.ShowSearchWindow(client, search_params,
                        initial_search_results);

                // Only an Ok result changes the field, so a cancelled or refused dialog keeps the
                // existing values and leaves any null selection unread.
                if (action_result == ActionResult.Ok)
                {
                    context.Logger.LogInformation("Returning user selection");

                    ReplaceValuesWithSelectedItems(selected_items, display_value_format, hidden_value_format,
                        display_values,
                        hidden_values);
                }

                return action_result;
            }
        }
        catch (Exception e)
        {
            context.Logger.LogWarning(e, e.ToString());
            context.LogUserErrorMessage(e.Message);
            return ActionResult.Error;
        }
    }

    /// <summary>
    /// Both lists are cleared first, so an empty selection blanks the field. The selection is
    /// counted once for RecordCount and then walked again, with each item set as Record before its
    /// formats are applied. Every item adds one display value, while hidden values are added only
    /// when an output format is set. For example, two items with no output format give two display
    /// values and no hidden ones.
    /// </summary>
    private static void ReplaceValuesWithSelectedItems(IEnumerable<TSearchResult> selected_items,
        string display_value_format,
        string hidden_value_format, List<string> display_values, List<string> hidden_values)
    {
        display_values.Clear();
        hidden_values.Clear();

        var record_placeholder_replacer = new RecordPlaceholderReplacer
        {
            RecordCount = selected_items.Count()
        };

        foreach (var selected_item in selected_items)
        {
            record_placeholder_replacer.Record = selected_item;
            display_values.Add(record_placeholder_replacer.Replace(display_value_format!));

            if (!string.IsNullOrEmpty(hidden_value_format))
            {
                hidden_values.Add(record_placeholder_replacer.Replace(hidden_value_format!));
            }
        }
    }
}
