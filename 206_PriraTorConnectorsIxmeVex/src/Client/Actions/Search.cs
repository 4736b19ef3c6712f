/*
 * Implements a browse action that fills a field's display values, and optionally its hidden
 * values, from search results supplied by an ISearchHandler. SettingDefinitions declares the field
 * settings, and LoadSearchSettings reads them back on each call. GetFieldValuesAsync and
 * ShowBrowseDialogAsync both create a client and hand off to PerformFieldBrowseOrLookupAsync. That
 * method uses the existing-value action to choose between the primary query, a list of available
 * items and the interactive search window, then formats each returned object through the display
 * and hidden formats. LookupItemsAsync is the only caller of the handler's LookupItems and turns
 * its exceptions into Success, Cancelled or Failed results; QueryConvert maps a parsed expression
 * onto a request object.
 */
namespace PriraTor.Connectors.IxmeVex.Client.Actions
{
    using PriraTor.Connectors.Sdk.Client.Actions;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using PriraTor.Connectors.Sdk.Client;
    using PriraTor.Connectors.Sdk.Extensions;
    using PriraTor.Connectors.IxmeVex.UI.Forms;
    using System.Threading;
    using PriraTor.Connectors.IxmeVex.ApiClients;
    using PriraTor.Connectors.Shared.Core;
    using PriraTor.Connectors.IxmeVex.Common.Search;
    using PriraTor.Connectors.IxmeVex.UI.WPF;
    using PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow;
    using PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow.ViewModels;
    using PriraTor.Connectors.IxmeVex.ApiClients.Models.Search;
    using PriraTor.Connectors.IxmeVex.Common;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// The only state kept between calls is the two injected collaborators; every setting is
    /// reloaded from the ISettings passed in, so one instance can serve many fields with different
    /// configurations.
    /// </summary>
    internal class Search : IAsyncKfiBrowse
    {
        /// <summary>
        /// Used only to build the API client from the connection settings before any search runs.
        /// </summary>
        private readonly Connector _connector;
        /// <summary>
        /// Supplies the property types offered when browsing format and expression settings, the
        /// view model for the search window, and the actual item lookup.
        /// </summary>
        private readonly ISearchHandler _searchHandler;

        // 
        // Settings
        //
        private const string SEARCH_EXPRESSION = "SearchExpression";
        private const string SEARCH_RESULT_TYPE = "SearchResultType";
        private const string SEARCH_FALLBACK_ACTION = "SearchFallbackAction";
        private const string EXISTING_VALUE_ACTION = "ExistingValueAction";
        private const string DISPLAY_AS_LIST = "DisplayAsList";
        private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
        private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";
        private const string MAX_RESULTS = "MaxResults";
        /// <summary>
        /// Each array holds the description of every enum value, in declaration order, as the
        /// choices of a combo box setting; LoadSearchSettings turns the stored description back
        /// into the enum with GetValue.
        /// </summary>
        private static readonly string[] SEARCH_RESULT_TYPES = Enum.GetValues(typeof(SearchResultTypes)).Cast<SearchResultTypes>().Select(i => i.GetDescription()).ToArray();
        private static readonly string[] SEARCH_FALLBACK_ACTIONS = Enum.GetValues(typeof(SearchFallbackActions)).Cast<SearchFallbackActions>().Select(i => i.GetDescription()).ToArray();
        private static readonly string[] EXISTING_VALUE_ACTIONS = Enum.GetValues(typeof(ExistingValueActions)).Cast<ExistingValueActions>().Select(i => i.GetDescription()).ToArray();

        // 
        // Methods
        // 
        public Search(Connector connector, ISearchHandler search_handler)
        {
            _connector = connector;
            _searchHandler = search_handler;
        }

        /// <summary>
        /// Registers each setting with its default: AllItems, Ignore, ReplaceExisting, list display
        /// off and 200 results. It then hooks the browse handler so the three browse settings open
        /// a property picker, and returns whatever SearchFormOptions reports after adding its own
        /// settings.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddBrowseSetting(SEARCH_EXPRESSION, "Search Expression", "The Search expression to use.");
            kfi_field_settings.AddListSetting(SEARCH_RESULT_TYPE, "Primary Search Result Type", "Select return type for search results when using the Primary query", ConnectorEditModes.ComboBoxList, SearchResultTypes.AllItems.GetDescription(), SEARCH_RESULT_TYPES);
            kfi_field_settings.AddListSetting(SEARCH_FALLBACK_ACTION, "Search Fallback Action", "What to do when search returns 0 results", ConnectorEditModes.ComboBoxList, SearchFallbackActions.Ignore.GetDescription(), SEARCH_FALLBACK_ACTIONS);
            kfi_field_settings.AddListSetting(EXISTING_VALUE_ACTION, "Existing Value Action", "Action to perform when field already has a value", ConnectorEditModes.ComboBoxList, ExistingValueActions.ReplaceExisting.GetDescription(), EXISTING_VALUE_ACTIONS);
            kfi_field_settings.AddCheckBoxSetting(DISPLAY_AS_LIST, "Display Results as List", "If checked, displays search results as a list.", "true", "false", false);
            kfi_field_settings.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", "Specify the fields and formatting to use to return values for the selected item. Eg, with 'Select Creditor' selected, '{FileAs}||{Reference}' will return the Creditors values \"ABC Pty Ltd||ABCPTYLTD\".");
            kfi_field_settings.AddBrowseSetting(HIDDEN_VALUE_FORMAT, "Hidden Value Format", "Specify the fields and formatting to use to return values for the selected item into the Hidden KFI Partner field. Eg, with 'Select Creditor' selected, '{FileAs}||{Reference}' will return the Creditors values \"ABC Pty Ltd||ABCPTYLTD\".");
            kfi_field_settings.AddTextSetting(MAX_RESULTS, "Max Results", "The Maximum number of results to return.", ConnectorTextBoxValidations.None, "200");

            // Without this subscription the browse buttons of the expression and format settings
            // would do nothing.
            kfi_field_settings.SettingBrowsing += OnSettingBrowsing;

            return SearchFormOptions.SettingDefinitions(context, kfi_field_settings);
        }

        /// <summary>
        /// Only the two format settings and the search expression have a property type to pick
        /// from; null for any other setting tells OnSettingBrowsing to show no dialog.
        /// </summary>
        Type ResolveSearchType(string setting) => setting switch
        {
            DISPLAY_VALUE_FORMAT or HIDDEN_VALUE_FORMAT => _searchHandler.DisplayAndHiddenSearchType,
            SEARCH_EXPRESSION => _searchHandler.PrimaryAndFallbackSearchType,
            _ => null,
        };


        /// <summary>
        /// Opens a picker listing the properties of the type for the setting being browsed, and
        /// writes the built string back into the setting only when the user confirms.
        /// </summary>
        private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            // The suffix shapes the text the picker builds around a chosen property. For a format
            // setting, picking Name yields "{Name}". For the search expression the same pick
            // yields "{Name} contains {<<F?>>}", with the part after the closing brace appended as
            // written.
            string ResolveSuffix(string setting)
            {
                switch (setting)
                {
                    case DISPLAY_VALUE_FORMAT:
                    case HIDDEN_VALUE_FORMAT:
                        return "}";
                    case SEARCH_EXPRESSION:
                        return "} contains {<<F?>>}";
                    default:
                        return "";
                }
            }

            try
            {
                // The settings are loaded before the dialog opens, so an unreadable setting raises
                // here and is reported by the catch below without the picker appearing.
                var options = LoadSearchSettings(e.Context, e.ActionSettings);
                // The current text is passed to the form as its starting value.
                var initial_value = e.ActionSettings[e.CurrentSetting.Id].Value;
                var search_type = ResolveSearchType(e.CurrentSetting.Id);
                var prefix = "{";
                var suffix = ResolveSuffix(e.CurrentSetting.Id);

                if (search_type != null)
                {
                    using (var form = new ChoosePropertyItemsForm(search_type, prefix, suffix, initial_value))
                    {
                        form.FormName = $"{search_type.Name} Placeholders";
                        // On any result other than OK, NewValue is left unset and the setting
                        // keeps its old text.
                        if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            e.NewValue = form.ReturnString;
                    }
                }
            }
            catch (Exception ex)
            {
                // Browsing errors are logged and shown to the user instead of being thrown back
                // into the settings UI.
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage($"OnSettingBrowsing Ex: {ex.Message}");
            }
        }

        /// <summary>
        /// Placeholders in the formats are replaced at load time, in the expression before parsing. MaxResults falls
        /// back to 200 when the setting can't be read as an integer.
        /// </summary>
        private SearchSettings LoadSearchSettings(IContext context, ISettings action_settings)
        {
            // The search expression is stored raw; the format strings are resolved here once per
            // load. Form options are loaded through SearchFormOptions, so that type controls which
            // of its own settings it reads.
            return new SearchSettings
            {
                SearchExpression = action_settings[SEARCH_EXPRESSION].Value,
                MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200),
                PrimarySearchResultType = action_settings[SEARCH_RESULT_TYPE].Value.GetValue<SearchResultTypes>(),
                SearchFallbackAction = action_settings[SEARCH_FALLBACK_ACTION].Value.GetValue<SearchFallbackActions>(),
                ExistingValueAction = action_settings[EXISTING_VALUE_ACTION].Value.GetValue<ExistingValueActions>(),
                DisplayAsList = action_settings[DISPLAY_AS_LIST].Checked,
                DisplayValueFormat = context.ReplacePlaceholders(action_settings[DISPLAY_VALUE_FORMAT].Value),
                HiddenValueFormat = context.ReplacePlaceholders(action_settings[HIDDEN_VALUE_FORMAT].Value),
                SearchFormOptions = LoadSearchFormOptions(context, action_settings)
            };
        }

        /// <summary>
        /// The options object loads its own values from the same settings collection it declared in
        /// SettingDefinitions.
        /// </summary>
        private SearchFormOptions LoadSearchFormOptions(IContext context, ISettings action_settings)
        {
            var options = new SearchFormOptions();

            options.Load(context, action_settings);

            return options;
        }

        /// <summary>
        /// Persists only the form options, which are the part of the settings the search window can
        /// change.
        /// </summary>
        private void SaveSearchSettings(SearchSettings settings, IContext context, ISettings action_settings)
        {
            settings.SearchFormOptions.Save(context, action_settings);
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // Reports hidden data exactly when a hidden format is configured, matching
            // PerformFieldBrowseOrLookupAsync, which fills hidden_values only in that case.
            returns_hidden_data = !string.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);

            return ActionResult.Success;
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            // A checked list setting makes the field a table list that can hold many rows;
            // otherwise it is a single string.
            field_type = kfi_field_settings[DISPLAY_AS_LIST].Checked ? KfiFieldTypes.KultivateTableList : KfiFieldTypes.HotDocsString;

            return ActionResult.Success;
        }

        /// <summary>
        /// Non-interactive entry point: it runs the same flow as the browse dialog but never saves
        /// the window's search and sort choices back to the settings.
        /// </summary>
        public async Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            try
            {
                // A client that cannot be created ends the call as Failed before any settings are
                // read.
                if (!_connector.CreateClient(context, connection_settings, out var client))
                {
                    return ActionResult.Failed;
                }

                // Settings are read fresh on each call, so edits made since the previous call take
                // effect immediately.
                var settings = LoadSearchSettings(context, kfi_field_settings);

                var search_result = await PerformFieldBrowseOrLookupAsync(context, client, settings, display_values, hidden_values, cancellation_token);

                return search_result.Result;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"GetFieldValuesAsync Ex: {ex.Message}");

                return ActionResult.Failed;
            }
        }

        /// <summary>
        /// Interactive entry point; same flow as GetFieldValuesAsync, but after a successful result
        /// it keeps the search field and sort order chosen in the window.
        /// </summary>
        public async Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            try
            {
                if (!_connector.CreateClient(context, connection_settings, out var client))
                {
                    return ActionResult.Failed;
                }

                var settings = LoadSearchSettings(context, kfi_field_settings);

                var search_result = await PerformFieldBrowseOrLookupAsync(context, client, settings, display_values, hidden_values, cancellation_token);

                // ShowSearchFormAsync writes the user's search field and sort choice into
                // settings.SearchFormOptions; saving here is what makes them persist. Failed or
                // cancelled runs leave the stored options untouched.
                if (search_result.Result == ActionResult.Success)
                    settings.SearchFormOptions.Save(context, kfi_field_settings);

                return search_result.Result;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ShowBrowseDialogAsync Ex: {ex.Message}");

                return ActionResult.Failed;
            }
        }

        /// <summary>
        /// Decides how to get items, then rewrites the caller's lists in place. The result and the
        /// raw items are returned as a tuple so callers can react to cancellation without
        /// inspecting the lists.
        /// </summary>
        public async Task<(ActionResult Result, IEnumerable<object> ReturnedItems)> PerformFieldBrowseOrLookupAsync(IContext context, IxmeVexClient client, SearchSettings settings, List<string> display_values, List<string> hidden_values, CancellationToken cancellation_token)
        {
            IEnumerable<object> returned_items = null;
            // Starts as Cancelled, so an existing-value action that matches none of the cases
            // below leaves the lists untouched and reports Cancelled.
            ActionResult action_result = ActionResult.Cancelled;

            // Only the first display value decides whether the field already has a value; an empty
            // list or an empty first entry counts as no value and always runs the primary query.
            if (!string.IsNullOrEmpty(display_values.FirstOrDefault()))
            {
                switch (settings.ExistingValueAction)
                {
                    case ExistingValueActions.KeepExisting:
                        // Returns before the formatting step, so both lists keep their current
                        // contents.
                        return (ActionResult.Success, returned_items);

                    case ExistingValueActions.ReplaceExisting:
                        (action_result, returned_items) = await ExecutePrimaryQueryAsync(context, client, settings, cancellation_token); break;

                    case ExistingValueActions.ShowAvailableItems:
                        (action_result, returned_items) = await ShowAvailableItemsAsync(context, client, settings, cancellation_token); break;

                    case ExistingValueActions.ShowSearchForm:
                        (action_result, returned_items) = await ShowSearchFormAsync(context, client, settings, null, cancellation_token); break;
                }
            }
            else
            {
                (action_result, returned_items) = await ExecutePrimaryQueryAsync(context, client, settings, cancellation_token);
            }

            if (action_result == ActionResult.Success)
            {
                // Every item is formatted twice, once per format, and the pairs are sorted by
                // display text so the hidden values stay aligned with their display values. For
                // example, items formatted as ("B","2") and ("A","1") give display ["A","B"] and
                // hidden ["1","2"].
                var formated_values = returned_items?.Select(i =>
                       new Tuple<string, string>(
                           ObjectPlaceholderReplacer.Replace(context, settings.DisplayValueFormat, i),
                           ObjectPlaceholderReplacer.Replace(context, settings.HiddenValueFormat, i))
                   )?.OrderBy(formatted_value => formatted_value.Item1).ToList();

                // Display values are cleared even when no items came back, so a successful empty
                // result, such as the Ignore fallback, empties the field.
                display_values.Clear();
                if (formated_values != null)
                {
                    display_values.AddRange(formated_values.Select(i => i.Item1));
                    // Without a hidden format the hidden list is left as it was rather than being
                    // filled with empty strings.
                    if (!string.IsNullOrEmpty(settings.HiddenValueFormat))
                    {
                        hidden_values.Clear();
                        hidden_values.AddRange(formated_values.Select(i => i.Item2));
                    }
                }
            }

            return (action_result, returned_items);
        }

        /// <summary>
        /// Runs the configured expression and applies the result-type setting, then falls back
        /// according to SearchFallbackAction when nothing is found.
        /// </summary>
        internal async Task<(ActionResult Result, IEnumerable<object> ReturnedItems)> ExecutePrimaryQueryAsync(IContext context, IxmeVexClient client, SearchSettings settings, CancellationToken cancellation_token)
        {
            IEnumerable<object> returned_items = null;

            try
            {
                IEnumerable<object> search_results = null;
                // With no expression configured no lookup runs, search_results stays null and
                // control goes straight to the fallback action.
                if (!string.IsNullOrEmpty(settings.SearchExpression))
                {
                    var query = SearchParsing.ParseSearchExpression(context.ReplacePlaceholders(settings.SearchExpression));
                    context.Logger.LogInformation("Executing primary query");
                    var (lookup_result, lookup_items) = await LookupItemsAsync(context, client, settings, settings.MaxResults, query, cancellation_token);
                    // A cancelled or failed lookup is passed through unchanged and skips the
                    // fallback.
                    if (lookup_result != ActionResult.Success)
                        return (lookup_result, lookup_items);
                    search_results = lookup_items;
                }

                if (search_results != null && search_results.Any())
                {
                    switch (settings.PrimarySearchResultType)
                    {
                        case SearchResultTypes.FirstItem:
                            context.Logger.LogInformation("Returning first item");
                            // Take(1) keeps only the first item even when many matched.
                            returned_items = search_results.Take(1);
                            return (ActionResult.Success, returned_items);

                        case SearchResultTypes.AllItems:
                        default:
                            context.Logger.LogInformation("Returning all items");

                            // A single match, or a list field, needs no choice from the user. Two
                            // or more matches for a single-value field open the window preloaded
                            // with those results, so the user picks one.
                            if (settings.DisplayAsList || (search_results.Count() <= 1))
                            {
                                returned_items = search_results;
                                return (ActionResult.Success, returned_items);
                            }
                            else 
                                return await ShowSearchFormAsync(context, client, settings, search_results, cancellation_token);
                    }
                }

                // Reached only when the query was skipped or returned no items.
                switch (settings.SearchFallbackAction)
                {
                    // Runs the lookup again with the same expression, then shows the results as a
                    // list or in the window, depending on DisplayAsList.
                    case SearchFallbackActions.ShowAvailableItems: return await ShowAvailableItemsAsync(context, client, settings, cancellation_token);
                    case SearchFallbackActions.ShowSearchForm: return await ShowSearchFormAsync(context, client, settings, null, cancellation_token);
                    case SearchFallbackActions.Ignore: 
                    default:
                        {
                            context.Logger.LogInformation("No items to return");
                            // Success with no items; the caller then clears the display values.
                            return (ActionResult.Success, returned_items);
                        }
                }
            }
            catch (AggregateException ae)
            {
                // Inner exceptions are checked in order: the first cancellation returns Cancelled
                // at once, even if earlier inner errors have already been logged. Only when none
                // is a cancellation does the result become Failed.
                foreach (var e in ae.Flatten().InnerExceptions)
                {
                    if (e is OperationCanceledException)
                    {
                        context.Logger.LogInformation(e.ToString());
                        return (ActionResult.Cancelled, returned_items);
                    }
                    else
                    {
                        context.Logger.LogWarning(e, e.ToString());
                        context.LogUserErrorMessage($"ExecutePrimaryQueryAsync Ex: {e.Message}");
                    }
                }

                return (ActionResult.Failed, returned_items);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ExecutePrimaryQueryAsync Ex: {ex.Message}");

                return (ActionResult.Failed, returned_items);
            }
        }

        /// <summary>
        /// Lists everything the configured expression finds, without the result-type rules used by
        /// the primary query.
        /// </summary>
        internal async Task<(ActionResult Result, IEnumerable<object> ReturnedItems)> ShowAvailableItemsAsync(IContext context, IxmeVexClient client, SearchSettings settings, CancellationToken cancellation_token)
        {
            try
            {
                context.Logger.LogInformation("Searching for available items");

                // The expression is parsed even when empty; what that yields depends on
                // SearchParsing.
                var query = SearchParsing.ParseSearchExpression(context.ReplacePlaceholders(settings.SearchExpression));
                var (lookup_result, lookup_items) =  await LookupItemsAsync(context, client, settings, settings.MaxResults, query, cancellation_token);

                if (lookup_result != ActionResult.Success)
                    return (lookup_result, lookup_items);

                // For a list field every item is returned as is; otherwise the window opens so the
                // user selects one.
                if (settings.DisplayAsList)
                {
                    context.Logger.LogInformation("Returning results as list");
                    return (ActionResult.Success, lookup_items);
                }
                else
                    return await ShowSearchFormAsync(context, client, settings, lookup_items, cancellation_token);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ShowAvailableItemsAsync Ex: {ex.Message}");

                return (ActionResult.Failed, null);
            }
        }

        /// <summary>
        /// Shows the search window modally on the calling thread and wraps the outcome in a
        /// completed task, so the method runs synchronously despite its Task return type.
        /// </summary>
        internal Task<(ActionResult Result, IEnumerable<object> ReturnedItems)> ShowSearchFormAsync(IContext context, IxmeVexClient client, SearchSettings settings, IEnumerable<object> initial_search_results, CancellationToken cancellation_token)
        {
            IEnumerable<object> returned_items = null;

            try
            {
                SearchWindowViewModel search_window = _searchHandler.GenerateSearchViewModel();

                // Given results are shown at once. With null or empty input the window opens
                // without preloaded items and relies on the presenter's search function.
                if (initial_search_results != null && initial_search_results.Any())
                    search_window.Items = new System.Collections.ObjectModel.ObservableCollection<object>(initial_search_results.ToList());

                // Refresh is turned off, and the page size comes from the client's MaxResults, not
                // the MaxResults setting.
                search_window.AllowRefresh = false;
                search_window.PagingSize = client.MaxResults;

                // The null-conditional accesses let this run with null settings, as reached from
                // paths that pass no settings.
                var query = SearchParsing.ParseSearchExpression(context.ReplacePlaceholders(settings?.SearchExpression));

                var presenter = new SearchWindowPresenter<SearchWindowViewModel>(context.Logger, search_window, settings?.SearchFormOptions, query);
                // Each search the user runs in the window goes through LookupItemsAsync with the
                // presenter's page size. A failed or cancelled lookup hands null to the presenter
                // instead of throwing.
                presenter.SearchFunction = async (new_query, force_refresh, paging_size) =>
                {
                    var (lookup_result, lookup_items) = await LookupItemsAsync(context, client, settings, paging_size, new_query, cancellation_token);
                    if (lookup_result != ActionResult.Success)
                        return null;

                    return lookup_items;
                };

                context.Logger.LogInformation($"Showing {search_window.WindowTitle} Window");

                // The window's result is treated as a selection only when it is true; false or
                // null both count as a cancel.
                if (DialogUtil.ShowSearchWindow(presenter, context, settings?.SearchFormOptions?.FormPosition, out var selected_item) == true)
                {
                    if (settings != null)
                    {
                        // The chosen search and sort fields are kept only when the window reports
                        // one, otherwise the previous values stay. SortOrder instead resets to
                        // None when no sort member is chosen.
                        settings.SearchFormOptions.SearchField = search_window.SelectedSearchField?.Name ?? settings.SearchFormOptions.SearchField;
                        settings.SearchFormOptions.SortField = search_window.SortingDisplayMember?.Name ?? settings.SearchFormOptions.SortField;
                        settings.SearchFormOptions.SortOrder = search_window.SortingDisplayMember?.SortOrder ?? System.Windows.Forms.SortOrder.None;
                    }

                    // The single selected object becomes the whole result, so a confirmed window
                    // always yields exactly one item.
                    returned_items = new List<object> { selected_item };
                    return Task.FromResult((ActionResult.Success, returned_items));
                }
                else
                {
                    // User cancelled
                    return Task.FromResult((ActionResult.Cancelled, returned_items));
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ShowSearchFormAsync Ex: {ex.Message}");
                return Task.FromResult((ActionResult.Failed, returned_items));
            }
        }

        /// <summary>
        /// The only call into the search handler. Its exceptions become Cancelled or Failed
        /// results, so every caller can treat the result uniformly.
        /// </summary>
        internal async Task<(ActionResult Result, IEnumerable<object> ReturnedItems)> LookupItemsAsync(IContext context, IxmeVexClient client,  SearchSettings settings, int paging_size, SearchExpression query, CancellationToken cancellation_token)
        {
            // "default" is logged when settings is null or has no expression.
            context.Logger.LogInformation($"Executing query: {settings?.SearchExpression ?? "default"}");

            IEnumerable<object> search_results = null;

            try
            {
                search_results = await _searchHandler.LookupItems(context, client, settings, paging_size, query, cancellation_token);
                // A null result is logged as 0 results but still returns Success with null items.
                context.Logger.LogInformation($"Search returned {search_results?.Count() ?? 0} result(s)");
                return (ActionResult.Success, search_results);
            }
            catch (AggregateException ae)
            {
                // Same rule as in ExecutePrimaryQueryAsync: a cancellation anywhere among the
                // flattened inner exceptions makes the result Cancelled; otherwise each error is
                // logged and the result is Failed.
                foreach (var e in ae.Flatten().InnerExceptions)
                {
                    if (e is OperationCanceledException)
                    {
                        context.Logger.LogInformation(e.ToString());
                        return (ActionResult.Cancelled, search_results);
                    }
                    else
                    {
                        context.Logger.LogWarning(e, e.ToString());
                        context.LogUserErrorMessage($"LookupItemsAsync Ex: {e.Message}");
                    }
                }

                return (ActionResult.Failed, search_results);
            }
            catch (OperationCanceledException oce)
            {
                context.Logger.LogInformation(oce.ToString());
                return (ActionResult.Cancelled, search_results);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"LookupItemsAsync Ex: {ex.Message}");

                return (ActionResult.Failed, search_results);
            }
        }

        /// <summary>
        /// Builds a request object from the statements of an AND expression. Any other kind of
        /// top-level expression produces a request with only its default values.
        /// </summary>
        public static TRequest QueryConvert<TRequest>(SearchExpression search_expression)
            where TRequest : BaseSearchRequest, new()
        {
            var search_request = new TRequest();

            if (search_expression is AndSearchExpression and_search_expression)
            {
                // Only direct children that are plain statements are used; nested expressions
                // inside the AND are skipped.
                var search_statements = from x in and_search_expression
                                        where x is SearchStatement
                                        select x as SearchStatement;

                // Property names are keyed in lower case so statement fields match regardless of
                // case; a field "surname" finds a property named "Surname".
                var search_connector_properties = typeof(TRequest).GetProperties().ToDictionary(x => x.Name.ToLowerInvariant(), x => x.Name);

                foreach (var statement in search_statements)
                {
                    try
                    {
                        // A statement whose field matches no property is skipped. An exception
                        // while setting one value is ignored, so the remaining statements are
                        // still applied.
                        if (search_connector_properties.TryGetValue(statement.Field.ToLowerInvariant(), out string connector_property))
                        {
                            search_request.SetQueryValue(connector_property, statement.Value);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return search_request;
        }
    }
}
