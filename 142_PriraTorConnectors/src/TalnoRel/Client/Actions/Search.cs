/*
 * Runs a field lookup for a connector. It registers per-field settings, and later reads them by
 * the same keys to query through a search handler and write formatted display and hidden values
 * back into the caller's lists. GetFieldValuesAsync and ShowBrowseDialogAsync both go through
 * PerformLookupOrBrowse. That method either finishes with an automatic search result or falls
 * through to the handler's interactive search window. OnSettingBrowsing fills the field, format
 * and sort settings from the handler's model fields, and the lookup later parses those values,
 * such as the comma-joined display field list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.XPath;
using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models;
using PriraTor.Connectors.TalnoRel.Api.Operations;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.TalnoRel.Client.Actions
{
    /// <summary>
    /// Implements standard CEX Search/Browse actions for data sources.
    /// </summary>
    internal class Search<TSearchResult> : IAsyncKfiBrowse, IActionProvider
    {
        /// <summary>
        /// Setting IDs
        /// </summary>
        private const string AUTO_SEARCH = "AutoSearch";
        /// <summary>
        /// Each constant is a setting key shared by SettingDefinitions, OnSettingBrowsing and the
        /// lookup path, so a key changed in one place must match the others.
        /// </summary>
        private const string QUERY_RESULT_TYPE = "QueryResultType";
        private const string QUERY_FALLBACK_ACTION = "QueryFallbackAction";
        private const string EXISTING_VALUE_ACTION = "ExistingValueAction";
        private const string DISPLAY_AS_LIST = "DisplayAsList";
        private const string DISPLAY_FIELDS = "DisplayFields";
        private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
        private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";
        private const string QUERY_EXPRESSION = "QueryExpression";
        private const string SORT_EXPRESSION = "SortExpression";
        /// <summary>
        /// The key is the string value, not the constant name, so changing the string changes which
        /// setting is registered and read.
        /// </summary>
        private const string USE_QUERY_EXPRESSION_IN_SEARCH_WINDOW = "UseFilterExpressionInSearchWindow";
        private const string FORM_POSITION = "FormPosition";

        /// <summary>
        /// Connector reference
        /// </summary>
        public Connector Connector { get; }

        /// <summary>
        /// The object handling the search operation
        /// </summary>
        private ISearchHandler<TSearchResult> _searchHandler { get; }

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public Search(Connector connector, ISearchHandler<TSearchResult> search_handler)
        {
            // Both dependencies are required up front because every action uses the connector to
            // build clients and the handler to search, list fields and format values.
            Connector = connector ?? throw new ArgumentNullException(nameof(connector));
            _searchHandler = search_handler ?? throw new ArgumentNullException(nameof(search_handler));
        }
        #endregion

        #region Action Implementations

        /// <inheritdoc/>
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // Hidden data is reported only when an output format is set, matching
            // ReplaceValuesWithSelectedItems, which adds hidden values under the same condition.
            returns_hidden_data = !string.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);

            return ActionResult.Success;
        }

        /// <inheritdoc/>
        public Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            // Shares the browse path, so whether the user sees a window or gets an automatic
            // result is decided by the field settings, not by which entry point was called.
            return PerformLookupOrBrowse(context, connection_settings, kfi_field_settings, display_values, hidden_values, cancellation_token);
        }

        /// <inheritdoc/>
        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            // The same DisplayAsList flag also decides whether the All Items result type can
            // return every match directly instead of opening the search window.
            field_type = kfi_field_settings[DISPLAY_AS_LIST].Checked ? KfiFieldTypes.ComboDropDown : KfiFieldTypes.Simple;

            return ActionResult.Success;
        }

        /// <inheritdoc/>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // List options are the enum Description texts, and PerformLookupOrBrowse turns the
            // stored text back into an enum with GetValue, so descriptions and enum members must
            // stay in step.
            IEnumerable<string> auto_search_query_results_types = Enum.GetValues(typeof(AutoSearchResultTypes)).Cast<AutoSearchResultTypes>().Select(i => i.GetDescription());
            IEnumerable<string> auto_search_fallback_actions = Enum.GetValues(typeof(AutoSearchFallbackActions)).Cast<AutoSearchFallbackActions>().Select(i => i.GetDescription());
            IEnumerable<string> auto_search_list_fallback_actions = Enum.GetValues(typeof(ExistingValueActions)).Cast<ExistingValueActions>().Select(i => i.GetDescription());

            // Auto
            setting_definitions.AddCheckBoxSetting(AUTO_SEARCH, "Auto Search", "Automatically search for result.", "true", "false", true, null, null);
            // Defaults are First Item, Ignore and Keep Existing, so an unconfigured field takes
            // the first match, stays empty on no match and leaves a prefilled value alone.
            setting_definitions.AddListSetting(QUERY_RESULT_TYPE, "Query Result Type", "Select return type for auto search results", ConnectorEditModes.Fixed, AutoSearchResultTypes.FirstItem.GetDescription(), auto_search_query_results_types, null, null);
            setting_definitions.AddListSetting(QUERY_FALLBACK_ACTION, "Query Fallback Action", "Select fallback action to use when auto search has no results", ConnectorEditModes.Fixed, AutoSearchFallbackActions.Ignore.GetDescription(), auto_search_fallback_actions, null, null);
            setting_definitions.AddListSetting(EXISTING_VALUE_ACTION, "Existing Value Action", "Select action to use when field already has a value", ConnectorEditModes.Fixed, ExistingValueActions.KeepExisting.GetDescription(), auto_search_list_fallback_actions, null, null);
            setting_definitions.AddCheckBoxSetting(DISPLAY_AS_LIST, "Display As List", "Display search results in a drop down list, or leave unchecked to display in search form (default)", "true", "false", false, null, null);

            // Fields
            setting_definitions.AddBrowseSetting(DISPLAY_FIELDS, "Display Fields", "Display these fields as search results columns.", ConnectorBrowseButtons.Default, ConnectorEditModes.UserEditable, string.Empty, null, null);
            // The format defaults come from the handler, since only it knows which placeholder
            // names its result model offers.
            setting_definitions.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", "The format to use for the display value returned from the selected item (ie. \"{Description}\")", ConnectorBrowseButtons.Default, ConnectorEditModes.UserEditable, _searchHandler.DefaultDisplayValueFormat, null, null);
            setting_definitions.AddBrowseSetting(HIDDEN_VALUE_FORMAT, "Output Value Format", "The format to use for the output value returned from the selected item (ie. \"{BusinessRegisterNumber}\")", ConnectorBrowseButtons.Default, ConnectorEditModes.UserEditable, _searchHandler.DefaultHiddenValueFormat, null, null);

            // Advanced
            setting_definitions.AddTextSetting(QUERY_EXPRESSION, "Query Expression", "The Query expression to use for the search", ConnectorTextBoxValidations.Default, string.Empty, null, null);
            setting_definitions.AddBrowseSetting(SORT_EXPRESSION, "Sort Expression", "The expression to sort the return results by", ConnectorBrowseButtons.Default, ConnectorEditModes.UserEditable, string.Empty, null, null);
            setting_definitions.AddCheckBoxSetting(USE_QUERY_EXPRESSION_IN_SEARCH_WINDOW, "Use the Query Expression in the Search Window", "Use the filter expression during searches with the search window", "true", "false", false, null, null);
            setting_definitions.AddTextSetting(FORM_POSITION, "Search Form Position", "", ConnectorTextBoxValidations.Default, string.Empty, null, null);
            // The form position is kept as a setting but hidden from the user's settings list.
            setting_definitions[FORM_POSITION].Visible = false;

            // Handlers
            setting_definitions.SettingBrowsing += OnSettingBrowsing;

            return true;
        }

        /// <summary>
        /// Builds the handler's search options from the field settings. Display fields are split on
        /// commas with empty entries dropped, so "Name,,Id" gives ["Name","Id"], and a null value
        /// leaves DisplayFields null. Placeholders in the query and sort expressions are resolved
        /// against the current context.
        /// </summary>
        private SearchOptions GetSearchParamsFromSettings(IContext context, ISettings search_settings)
        {
            var search_params = new SearchOptions
            {
                DisplayFields = search_settings[DISPLAY_FIELDS].Value?.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToArray(),
                QueryExpression = context.ReplacePlaceholders(search_settings[QUERY_EXPRESSION].Value),
                SortExpression = context.ReplacePlaceholders(search_settings[SORT_EXPRESSION].Value),
                UseQueryExpressionInSearchWindow = search_settings[USE_QUERY_EXPRESSION_IN_SEARCH_WINDOW].Checked
            };

            return search_params;
        }

        /// <summary>
        /// Fills a setting from the handler's model fields through a chooser dialog. The new value
        /// is written only when the dialog returns Success, so a cancelled dialog leaves the
        /// setting as it was. Any exception is logged, shown to the user and cancels the browse.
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
                        
                        var model_fields = _searchHandler.GetModelFields();
                        // Multi-select is allowed, and the choices are joined with commas, which
                        // is the separator GetSearchParamsFromSettings splits on.
                        if (e.Context.GetService<PriraTor.Connectors.Sdk.UI.IFormTools>().ShowChooseFromListForm("Fields", "", model_fields, default(IEnumerable<string>), true, out var selected_items, null, e.Context.OwnerWindowHandle) == ActionResult.Success)
                            e.NewValue = string.Join(",", selected_items);
                    }
                        break;
                    case DISPLAY_VALUE_FORMAT:
                    case HIDDEN_VALUE_FORMAT:
                    {
                        e.Context.Logger.LogInformation("Getting object properties for placeholder names list");

                        var model_fields = _searchHandler.GetModelFields();
                        if (e.Context.GetService<PriraTor.Connectors.Sdk.UI.IFormTools>().ShowChooseFromListForm("Fields", "", model_fields, default(IEnumerable<string>), true, out var selected_items, null, e.Context.OwnerWindowHandle) == ActionResult.Success)
                        {
                            // Each field name becomes a placeholder, so choosing Name and Id
                            // yields "{Name} || {Id}" as the format text.
                            var placeholder_strings = selected_items.Select(property_name => '{' + property_name + '}').ToList();
                            e.NewValue = string.Join(" || ", placeholder_strings);
                        }
                    }
                        break;
                    case SORT_EXPRESSION:
                    {
                        e.Context.Logger.LogInformation("Getting object properties for sort fields list");

                        var model_fields = _searchHandler.GetModelFields();
                        var form_tools = e.Context.GetService<PriraTor.Connectors.Sdk.UI.IFormTools>();
                        // Only a single field can be picked here, then a second dialog asks for
                        // the direction. Choosing Name then DESC stores "Name|DESC", and the value
                        // is set only if both dialogs succeed.
                        if (form_tools.ShowChooseFromListForm("Fields", "", model_fields, default(IEnumerable<string>), false, out var selected_items, null, e.Context.OwnerWindowHandle) == ActionResult.Success)
                        {
                            var selected_field = selected_items.FirstOrDefault();
                            var order_items = new[] { "ASC", "DESC" };
                            if (form_tools.ShowChooseFromListForm("Fields", "", order_items, default(IEnumerable<string>), false, out var selected_order_items, null, e.Context.OwnerWindowHandle) == ActionResult.Success)
                            {
                                var selected_order = selected_order_items.FirstOrDefault();
                                e.NewValue = $"{selected_field}|{selected_order}";
                            }

                        }
                    }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Logged and reported rather than rethrown so a failing field list does not break
                // the settings editor. Cancel tells the caller to discard the browse.
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage(ex.Message);
                e.Cancel = true;
            }
        }

        /// <inheritdoc/>
        public Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            return PerformLookupOrBrowse(context, connection_settings, kfi_field_settings, display_values, hidden_values, cancellation_token);
        }

        /// <summary>
        /// Decides between an automatic result and the interactive window, then writes the chosen
        /// items into display_values and hidden_values. Results are written to the lists only on a
        /// successful outcome. Every failure, including an exception, is logged, reported to the
        /// user and returns Error.
        /// </summary>
        private async Task<ActionResult> PerformLookupOrBrowse(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            try
            {
                var auto_search = kfi_field_settings[AUTO_SEARCH].Checked;
                var result_type = kfi_field_settings[QUERY_RESULT_TYPE].Value.GetValue<AutoSearchResultTypes>();
                var fallback_action = kfi_field_settings[QUERY_FALLBACK_ACTION].Value.GetValue<AutoSearchFallbackActions>();
                var list_action = kfi_field_settings[EXISTING_VALUE_ACTION].Value.GetValue<ExistingValueActions>();
                var display_as_list = kfi_field_settings[DISPLAY_AS_LIST].Checked;
                var display_value_format = kfi_field_settings[DISPLAY_VALUE_FORMAT].Value;
                var hidden_value_format = kfi_field_settings[HIDDEN_VALUE_FORMAT].Value;
                var form_position = kfi_field_settings[FORM_POSITION];
                // Only the first display value is checked, so a list whose first entry is empty
                // counts as having no existing value.
                var has_default_value = display_values.Any() && !string.IsNullOrEmpty(display_values[0]);
                if (has_default_value && list_action == ExistingValueActions.KeepExisting)
                    // Vypadá to, že je bezpečnější se neúčastnit (předvyplněné hodnoty obyčejného comboboxu se jinak mažou))
                    return ActionResult.Success;

                // The using declaration keeps the client alive for the whole method, including the
                // search window, and disposes it on every return.
                using var client = Connector.CreatePrimeClient(context, connection_settings);
                     var search_params = GetSearchParamsFromSettings(context, kfi_field_settings);

                // Stays null when auto search is off or skipped, which the window call later turns
                // into an empty array.
                IReadOnlyList<TSearchResult> results = null;

                if (auto_search)
                {
                    // With an existing value and Show Available Items, the automatic search is
                    // skipped and the window opens with no preloaded results.
                    if (!has_default_value || list_action != ExistingValueActions.ShowAvailableItems)
                    {
                        try
                        {
                            // The handler's async sequence is read fully into a list so its count
                            // can pick the outcome below.
                            results = await _searchHandler.ExecuteSearchAsync(context, client, search_params, cancellation_token).ToListAsync(cancellation_token);
                            context.Logger.LogInformation($"{results.Count} results found");
                        }
                        catch(Exception ex)
                        {
                            context.Logger.LogWarning(ex, ex.ToString());
                            context.LogUserErrorMessage(ex.Message);

                            // A failed automatic search ends the lookup with Error and does not
                            // open the window.
                            return ActionResult.Error;
                        }

                        // The count and settings pick the outcome. Branches that return write the
                        // values directly, and those that break fall through to the search window
                        // with the results found.
                        switch (results.Count)
                        {
                            // No match with Ignore clears both lists, so under Replace Existing a
                            // prefilled value is removed.
                            case 0 when fallback_action == AutoSearchFallbackActions.Ignore:
                                context.Logger.LogInformation("No items to return");
                                ReplaceValuesWithSelectedItems(Enumerable.Empty<TSearchResult>(), display_value_format, hidden_value_format, display_values, hidden_values);

                                return ActionResult.Success;
                            // No match with Show Available Items opens the window with an empty
                            // result list.
                            case 0:
                                break;
                            // A single match is returned whatever the result type, so Definitive
                            // and All Items behave like First Item here.
                            case 1:
                                context.Logger.LogInformation("Returning only item");
                                ReplaceValuesWithSelectedItems(results, display_value_format, hidden_value_format, display_values, hidden_values);

                                return ActionResult.Success;
                            default:
                                {
                                    switch (result_type)
                                    {
                                        case AutoSearchResultTypes.FirstItem:
                                            context.Logger.LogInformation("Returning first item");
                                            // Take(1) keeps the lists to one entry even though
                                            // several matches were found.
                                            ReplaceValuesWithSelectedItems(results.Take(1), display_value_format, hidden_value_format, display_values, hidden_values);

                                            return ActionResult.Success;

                                        // With several matches, Definitive empties the field under
                                        // Ignore. Under Show Available Items it falls through and
                                        // the window shows the matches.
                                        case AutoSearchResultTypes.DefinitiveItem when fallback_action == AutoSearchFallbackActions.Ignore:
                                            context.Logger.LogInformation("Found multiple records in definitive mode; returning nothing");
                                            ReplaceValuesWithSelectedItems(Enumerable.Empty<TSearchResult>(), display_value_format, hidden_value_format, display_values, hidden_values);

                                            return ActionResult.Success;

                                        // All Items returns every match only in drop-down mode.
                                        // For example, three matches give three display values.
                                        // Otherwise the window opens with the three matches.
                                        case AutoSearchResultTypes.AllItems when display_as_list:
                                            context.Logger.LogInformation("Returning all items");
                                            ReplaceValuesWithSelectedItems(results, display_value_format, hidden_value_format, display_values, hidden_values);

                                            return ActionResult.Success;
                                    }
                                }
                                // Any result type and setting combination not handled above
                                // continues to the window with the matches.
                                break;
                        }
                    }
                }
                // Continue on to running actual lookup...

                if (context.RoutingMode || context.RunningAsService)
                {
                    // The window needs an interactive user, so routing and service runs end with
                    // Error here, after any automatic outcome has already had its chance.
                    context.Logger.LogWarning($"Cannot display search window in Routing mode");
                    context.LogUserErrorMessage("Cannot display search window in Routing mode.");

                    return ActionResult.Error;
                }

                // The handler returns both the dialog outcome and the picked item, and the current
                // matches are passed in so the window can start from them.
                var (result, item) = _searchHandler.ShowSearchWindow(context, client, search_params, results ?? new TSearchResult[0]);
                // Only a successful selection replaces the values, and any other outcome is
                // returned with the lists untouched.
                if (result == ActionResult.Success)
                {
                    context.Logger.LogInformation($"Returning user selection");
                    ReplaceValuesWithSelectedItems(new[] { item }, display_value_format, hidden_value_format, display_values, hidden_values);
                }

                return result;
            }
            catch (Exception ex)
            {
                // Catches failures outside the automatic search, such as client creation or the
                // window, and reports them the same way.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);

                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Both lists are cleared first, so an empty selection empties the field. Hidden values are
        /// added only when an output format is set, so hidden_values is either parallel to
        /// display_values or empty. For example, two items with formats "{Name}" and "{Id}" give
        /// two display and two hidden values.
        /// </summary>
        private void ReplaceValuesWithSelectedItems(IEnumerable<TSearchResult> selected_items, string display_value_format, string hidden_value_format, List<string> display_values, List<string> hidden_values)
        {
            display_values.Clear();
            hidden_values.Clear();
            foreach (var item in selected_items)
            {
                var display_value = _searchHandler.PlaceholderReplacer.Replace(item, display_value_format);
                display_values.Add(display_value);

                if (!string.IsNullOrEmpty(hidden_value_format))
                {
                    var hidden_value = _searchHandler.PlaceholderReplacer.Replace(item, hidden_value_format);
                    hidden_values.Add(hidden_value);
                }
            }
        }

        #endregion

        /// <summary>
        /// The Description text is what the Query Fallback Action setting stores. Ignore ends an
        /// automatic search with no usable result, and Show Available Items opens the window
        /// instead.
        /// </summary>
        private enum AutoSearchFallbackActions
        {
            [Description("Ignore")]
            Ignore = 0,
            [Description("Show Available Items")]
            ShowAvailableItems = 1,
        }

        /// <summary>
        /// First Item takes the first of several matches, Definitive Item accepts only a single
        /// match, and All Items returns all matches when the field shows a drop-down list.
        /// </summary>
        private enum AutoSearchResultTypes
        {
            [Description("First Item")]
            FirstItem = 0,
            [Description("Definitive Item")]
            DefinitiveItem = 1,
            [Description("All Items")]
            AllItems = 2,
        }

        /// <summary>
        /// Decides what happens when the field already has a first display value: keep it
        /// untouched, search as usual, or open the window directly.
        /// </summary>
        private enum ExistingValueActions
        {
            [Description("Keep Existing")]
            KeepExisting = 0,
            [Description("Replace Existing")]
            ReplaceExisting = 1,
            [Description("Show Available Items")]
            ShowAvailableItems = 2,
        }
    }
}
