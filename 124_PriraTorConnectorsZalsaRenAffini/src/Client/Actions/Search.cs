/*
 * Implements a field browse action that runs searches through an ISearchHandler over an
 * AffinityClient and writes formatted display and hidden values back into the caller's lists.
 * SettingDefinitions registers the field settings and hooks a browse handler that opens a
 * placeholder picker. At run time GetFieldValues and ShowBrowseDialog create a client, load the
 * stored settings into a fresh SearchSettings and hand off to PerformFieldBrowseOrLookup. That
 * method picks a direct primary query, a list of available items or an interactive search window,
 * and every path reaches the API through LookupItems. QueryConvert separately maps a parsed AND
 * expression onto a paginated request object by property name.
 */
using PriraTor.Connectors.ZalsaRen.Affinity.ApiClients;
using PriraTor.Connectors.ZalsaRen.Affinity.Common;
using PriraTor.Connectors.ZalsaRen.Affinity.Common.Search;
using PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;
using PriraTor.Connectors.ZalsaRen.Affinity.UI.Forms;
using PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF;
using PriraTor.Connectors.ZalsaRen.Affinity.UI.WPF.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Client.Actions
{
    /// <summary>
    /// Keeps no per-call state besides the connector and the handler; each entry point rebuilds
    /// SearchSettings from the ISettings it is given.
    /// </summary>
    internal class Search : IKfiBrowse
    {
        private readonly Connector _connector;
        private readonly ISearchHandler _searchHandler;

        /// <summary>
        /// Setting ids shared by SettingDefinitions, LoadSearchSettings, ResolveSearchType and
        /// ResolveSuffix; changing a value changes the key under which the setting is stored and
        /// read.
        /// </summary>
        private const string SEARCH_EXPRESSION = "SearchExpression";
        private const string SEARCH_RESULT_TYPE = "SearchResultType";
        private const string SEARCH_FALLBACK_ACTION = "SearchFallbackAction";
        private const string EXISTING_VALUE_ACTION = "ExistingValueAction";
        private const string DISPLAY_AS_LIST = "DisplayAsList";
        private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
        private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";
        private const string MAX_RESULTS = "MaxResults";

        public Search(Connector connector, ISearchHandler search_handler)
        {
            _connector = connector;
            _searchHandler = search_handler;
        }

        /// <summary>
        /// Description strings of each enum member, offered as list choices; the defaults in
        /// SettingDefinitions come from the same GetDescription call, so each default is one of
        /// these entries, and LoadSearchSettings turns the stored string back into the enum with
        /// EnumUtil.GetValue.
        /// </summary>
        private static readonly string[] SEARCH_RESULT_TYPES = Enum.GetValues(typeof(SearchResultTypes)).Cast<SearchResultTypes>().Select(i => i.GetDescription()).ToArray();

        private static readonly string[] SEARCH_FALLBACK_ACTIONS = Enum.GetValues(typeof(SearchFallbackActions)).Cast<SearchFallbackActions>().Select(i => i.GetDescription()).ToArray();

        private static readonly string[] EXISTING_VALUE_ACTIONS = Enum.GetValues(typeof(ExistingValueActions)).Cast<ExistingValueActions>().Select(i => i.GetDescription()).ToArray();

        /// <summary>
        /// Adds this action's settings, subscribes OnSettingBrowsing so browse buttons open the
        /// placeholder picker, and then lets SearchFormOptions add its own settings with an empty
        /// prefix; that last call's result is what this method returns.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            // The SDK's Add...Setting members return bool (true once added), so each setting is added by its own call.
            kfi_field_settings.AddBrowseSetting(SEARCH_EXPRESSION, "Search Expression", "The Search expression to use.");
            kfi_field_settings.AddListSetting(SEARCH_RESULT_TYPE, "Primary Search Result Type", "Select return type for search results when using the Primary query", ConnectorEditModes.Read, SearchResultTypes.AllItems.GetDescription(), SEARCH_RESULT_TYPES);
            kfi_field_settings.AddListSetting(SEARCH_FALLBACK_ACTION, "Search Fallback Action", "What to do when search returns 0 results", ConnectorEditModes.Read, SearchFallbackActions.Ignore.GetDescription(), SEARCH_FALLBACK_ACTIONS);
            kfi_field_settings.AddListSetting(EXISTING_VALUE_ACTION, "Existing Value Action", "Action to perform when field already has a value", ConnectorEditModes.Read, ExistingValueActions.ReplaceExisting.GetDescription(), EXISTING_VALUE_ACTIONS);
            kfi_field_settings.AddCheckBoxSetting(DISPLAY_AS_LIST, "Display Results as List", "If checked, displays search results as a list.", "true", "false", false);
            kfi_field_settings.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", "Specify the fields and formatting to use to return values for the selected item. Eg, with 'Select Creditor' selected, '{FileAs}||{Reference}' will return the Creditors values \"ABC Pty Ltd||ABCPTYLTD\".");
            kfi_field_settings.AddBrowseSetting(HIDDEN_VALUE_FORMAT, "Hidden Value Format", "Specify the fields and formatting to use to return values for the selected item into the Hidden KFI Partner field. Eg, with 'Select Creditor' selected, '{FileAs}||{Reference}' will return the Creditors values \"ABC Pty Ltd||ABCPTYLTD\".");
            // The default text "200" matches the 200 passed to ValueAsInt32 in LoadSearchSettings.
            kfi_field_settings.AddTextSetting(MAX_RESULTS, "Max Results", "The Maximum number of results to return.", ConnectorTextBoxValidations.None,
                    default_value: $"{200}");

            kfi_field_settings.SettingBrowsing += OnSettingBrowsing;

            return SearchFormOptions.SettingDefinitions(context, kfi_field_settings, "");
        }

        /// <summary>
        /// Maps the setting being browsed to the type whose properties the picker offers: both
        /// format settings use the display and hidden type, the search expression uses the primary
        /// and fallback type, and any other setting gives null, which makes OnSettingBrowsing open
        /// nothing.
        /// </summary>
        private Type ResolveSearchType(SearchSettings options, string setting)
        {
            switch (setting)
            {
                case DISPLAY_VALUE_FORMAT:
                case HIDDEN_VALUE_FORMAT:
                    return _searchHandler.DisplayAndHiddenSearchType;
                case SEARCH_EXPRESSION:
                    return _searchHandler.PrimaryAndFallbackSearchType;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Runs when a browse button is pressed: it opens ChoosePropertyItemsForm for the resolved
        /// type, with '{' as the prefix and a per-setting suffix, and writes the picked string to
        /// e.NewValue only when the dialog returns OK. A cancelled dialog leaves e.NewValue unset,
        /// and an exception is logged and reported to the user instead of being thrown back into
        /// the settings UI.
        /// </summary>
        private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            // Suffix passed to the picker together with the '{' prefix: the format settings get a
            // bare '}' to close a field placeholder, and the search expression gets '} contains
            // {<<F?>>}', so a picked field is turned into a contains clause rather than a lone
            // placeholder.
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
                // The settings are loaded inside the try, so an exception while reading or
                // converting them is caught and logged below.
                var search_settings = LoadSearchSettings(e.Context, e.ActionSettings);

                // The setting's current value seeds the picker, so it opens with what is already
                // stored.
                var initial_value = e.ActionSettings[e.CurrentSetting.Id].Value;
                var search_type = ResolveSearchType(search_settings, e.CurrentSetting.Id);
                var prefix = "{";
                var suffix = ResolveSuffix(e.CurrentSetting.Id);

                if (search_type != null)
                {
                    using var form = new ChoosePropertyItemsForm(search_type, prefix, suffix, initial_value);
                    // The window title is built from the searched type's name.
                    form.FormName = search_type.Name + " Placeholders";
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        e.NewValue = form.ReturnString;
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage($"OnSettingBrowsing Ex: {ex.Message}");
            }
        }

        /// <summary>
        /// Builds a new SearchSettings from the stored values on each call; MaxResults falls back
        /// to 200 through ValueAsInt32, and the three enum settings are parsed from their
        /// description strings.
        /// </summary>
        private SearchSettings LoadSearchSettings(IContext context, ISettings action_settings)
        {
            // The other text settings have placeholders replaced at load time. ExecutePrimaryQuery,
            // ShowAvailableItems and ShowSearchForm replace placeholders in SearchExpression
            // before parsing it.
            return new SearchSettings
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
        }

        /// <summary>
        /// The empty prefix must match the one used in SettingDefinitions and in the Save calls, so
        /// that the form options are read from and written to the same keys.
        /// </summary>
        private SearchFormOptions LoadSearchFormOptions(IContext context, ISettings action_settings)
        {
            var options = new SearchFormOptions();
            options.Load(context, action_settings, "");
            return options;
        }

        /// <summary>
        /// Writes back only the search form options, with the same empty prefix; the other search
        /// settings are left as stored.
        /// </summary>
        private void SaveSearchSettings(SearchSettings search_search_settings, IContext context, ISettings action_settings)
        {
            search_search_settings.SearchFormOptions.Save(context, action_settings, "");
        }

        /// <summary>
        /// A field returns hidden data exactly when a hidden value format is set, which is the same
        /// test PerformFieldBrowseOrLookup uses to decide whether hidden_values is rewritten.
        /// </summary>
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = !String.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);
            return ActionResult.Success;
        }

        /// <summary>
        /// With DisplayAsList checked the field is a list of values; otherwise it is a single text
        /// value, which is why ExecutePrimaryQuery opens the search window when more than one
        /// result comes back.
        /// </summary>
        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = kfi_field_settings[DISPLAY_AS_LIST].Checked ? KfiFieldTypes.List : KfiFieldTypes.Text;
            return ActionResult.Success;
        }

        /// <summary>
        /// Entry point without a browse dialog, yet the chosen path can still open the search
        /// window, for example when DisplayAsList is off and the primary query returns several
        /// items, or when a fallback action asks for the form.
        /// </summary>
        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                // If no client can be created, Failure is returned and display_values and
                // hidden_values are left untouched.
                if (!_connector.CreateClient(context, connection_settings, out var client, 200))
                {
                    return ActionResult.Failure;
                }

                var search_settings = LoadSearchSettings(context, kfi_field_settings);
                return PerformFieldBrowseOrLookup(context, client, search_settings, display_values, hidden_values);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"GetFieldValues Ex: {ex.Message}");
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Runs the same path as GetFieldValues, but on success also saves the form options, so the
        /// search field and sort that were picked in the window are kept for the next browse.
        /// </summary>
        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                if (!_connector.CreateClient(context, connection_settings, out var client, 200))
                {
                    return ActionResult.Failure;
                }

                var search_settings = LoadSearchSettings(context, kfi_field_settings);
                var outcome = PerformFieldBrowseOrLookup(context, client, search_settings, display_values, hidden_values);
                if (outcome == ActionResult.Success)
                {
                    // ShowSearchForm updates SearchFormOptions in place; saving only on Success
                    // keeps a cancelled or failed browse from overwriting the stored choices.
                    search_settings.SearchFormOptions.Save(context, kfi_field_settings, "");
                }
                return outcome;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Picks a path by whether the field already has a value; with no existing value the
        /// primary query always runs, otherwise ExistingValueAction decides. The outcome starts as
        /// Cancel, so an action value outside the listed cases leaves both lists untouched and
        /// returns Cancel.
        /// </summary>
        public ActionResult PerformFieldBrowseOrLookup(IContext context, AffinityClient client, SearchSettings settings, List<string> display_values, List<string> hidden_values)
        {
            ActionResult outcome = ActionResult.Cancel;
            IEnumerable<object> selected_items = null;

            // Only the first entry is checked: an empty list, or a list whose first value is
            // empty, counts as having no existing value.
            if (!String.IsNullOrEmpty(display_values.FirstOrDefault()))
            {
                switch (settings.ExistingValueAction)
                {
                    case ExistingValueActions.KeepExisting:
                        // KeepExisting returns at once, leaving both lists exactly as the caller
                        // passed them.
                        return ActionResult.Success;
                    case ExistingValueActions.ReplaceExisting:
                        outcome = ExecutePrimaryQuery(context, client, settings, out selected_items);
                        break;
                    case ExistingValueActions.ShowAvailableItems:
                        outcome = ShowAvailableItems(context, client, settings, out selected_items);
                        break;
                    case ExistingValueActions.ShowSearchForm:
                        outcome = ShowSearchForm(context, client, settings, null, out selected_items);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                outcome = ExecutePrimaryQuery(context, client, settings, out selected_items);
            }

            if (outcome == ActionResult.Success)
            {
                // Each selected object is formatted with both format strings, and the pairs are
                // sorted by display text so that hidden values stay aligned with their display
                // values. For example, pairs ('B','2') and ('A','1') become display ['A','B'] and
                // hidden ['1','2']. A null selection, such as an Ignore fallback with no results,
                // gives an empty list, so the existing display values are cleared.
                var items = selected_items?.Select(i =>
                    new Tuple<string, string>(
                        ObjectPlaceholderReplacer.Replace(context.Logger, settings.DisplayValueFormat, i),
                        ObjectPlaceholderReplacer.Replace(context.Logger, settings.HiddenValueFormat, i)
                    )).OrderBy(formatted_value => formatted_value.Item1).ToList()
                    ?? new List<Tuple<string, string>>();

                display_values.Clear();
                display_values.AddRange(items.Select(i => i.Item1));

                // hidden_values is replaced only when a hidden format is set; otherwise the
                // caller's hidden values are kept as they were.
                if (!String.IsNullOrEmpty(settings.HiddenValueFormat))
                {
                    hidden_values.Clear();
                    hidden_values.AddRange(items.Select(i => i.Item2));
                }
            }

            return outcome;
        }

        /// <summary>
        /// Runs the configured expression, applies the primary result type to any results, and
        /// falls back to FallbackAction when there are none. An empty expression skips the query
        /// entirely, so the fallback action decides the result directly.
        /// </summary>
        internal ActionResult ExecutePrimaryQuery(IContext context, AffinityClient client, SearchSettings settings, out IEnumerable<object> selected_items)
        {
            selected_items = null;
            try
            {
                IEnumerable<object> search_results = null;
                if (!String.IsNullOrEmpty(settings.SearchExpression))
                {
                    // Placeholders are replaced at call time, before parsing, and the query is
                    // capped at MaxResults.
                    var primary_search_expression = SearchParsing.ParseSearchExpression(context.ReplacePlaceholders(settings.SearchExpression));
                    context.Logger.LogInformation("Executing primary query");
                    var outcome = LookupItems(context, client, settings, settings.MaxResults, primary_search_expression, out search_results);
                    if (outcome != ActionResult.Success)
                    {
                        return outcome;
                    }
                }

                // A failed or cancelled lookup has already returned above, so null or empty
                // results here mean that nothing matched or that no expression was set.
                if (search_results != null && search_results.Any())
                {
                    switch (settings.PrimarySearchResultType)
                    {
                        case SearchResultTypes.FirstItem:
                            context.Logger.LogInformation("Returning first item");
                            selected_items = search_results.Take(1);
                            break;
                        case SearchResultTypes.AllItems:
                        default:
                            context.Logger.LogInformation("Returning all items");
                            // A text field holds one value, so when DisplayAsList is off, more
                            // than one result opens the search window preloaded with those results
                            // for the user to pick one. For example, three results open the
                            // window, while a single result is returned directly.
                            if (!settings.DisplayAsList && search_results.Count() > 1)
                            {
                                // display search window
                                return ShowSearchForm(context, client, settings, search_results, out selected_items);
                            }
                            selected_items = search_results;
                            break;
                    }
                    return ActionResult.Success;
                }

                switch (settings.SearchFallbackAction)
                {
                    case SearchFallbackActions.ShowAvailableItems:
                        return ShowAvailableItems(context, client, settings, out selected_items);
                    case SearchFallbackActions.ShowSearchForm:
                        return ShowSearchForm(context, client, settings, null, out selected_items);
                    case SearchFallbackActions.Ignore:
                    default:
                        context.Logger.LogInformation("No items to return");
                        // Ignore returns Success with selected_items still null, which
                        // PerformFieldBrowseOrLookup turns into empty display values.
                        return ActionResult.Success;
                }
            }
            catch (AggregateException ae)
            {
                // The loop stops at the first OperationCanceledException and returns Cancel; any
                // exceptions that come before it are already logged and reported, and without a
                // cancellation the result is Failure.
                foreach (var ex in ae.Flatten().InnerExceptions)
                {
                    if (ex is OperationCanceledException)
                    {
                        context.Logger.LogInformation(ex.Message);
                        return ActionResult.Cancel;
                    }
                    else
                    {
                        context.Logger.LogWarning(ex, ex.ToString());
                        context.LogUserErrorMessage($"ExecutePrimaryQuery Ex: {ex.Message}");
                    }
                }
                return ActionResult.Failure;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ExecutePrimaryQuery Ex: {ex.Message}");
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Always runs the query, even with an empty expression, unlike ExecutePrimaryQuery. With
        /// DisplayAsList set, the results come back as they are; otherwise the search window opens,
        /// preloaded when there is at least one result.
        /// </summary>
        internal ActionResult ShowAvailableItems(IContext context, AffinityClient client, SearchSettings settings, out IEnumerable<object> selected_items)
        {
            selected_items = null;
            try
            {
                IEnumerable<object> search_results = null;

                context.Logger.LogInformation("Searching for available items");

                var query = SearchParsing.ParseSearchExpression(context.ReplacePlaceholders(settings.SearchExpression));

                var outcome = LookupItems(context, client, settings, settings.MaxResults, query, out search_results);

                if (outcome != ActionResult.Success)
                {
                    return outcome;
                }

                if (settings.DisplayAsList)
                {
                    context.Logger.LogInformation("Returning results as list");
                    selected_items = search_results;
                    return ActionResult.Success;
                }

                return ShowSearchForm(context, client, settings, search_results, out selected_items);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ShowAvailableItems Ex: {ex.Message}");
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Opens the handler's search window, optionally seeded with results, and routes each
        /// further search from the window through LookupItems. On confirmation it returns the
        /// single selected object and copies the window's search field and sort choice into
        /// settings.SearchFormOptions. If the window is dismissed any other way, the result is
        /// Cancel with selected_items null.
        /// </summary>
        internal ActionResult ShowSearchForm(IContext context, AffinityClient client, SearchSettings settings, IEnumerable<object> initial_search_results, out IEnumerable<object> selected_items)
        {
            selected_items = null;
            try
            {
                var search_window_view_model = _searchHandler.GenerateSearchViewModel();

                if (initial_search_results != null && initial_search_results.Any())
                {
                    // Preloading happens only for a non-empty sequence; otherwise the view model
                    // keeps whatever Items the handler created.
                    search_window_view_model.Items = new ObservableCollection<object>(initial_search_results?.ToList());
                }

                // subsequent queries will hit the API for more items
                search_window_view_model.AllowRefresh = false;

                // load up paging from request
                search_window_view_model.PagingSize = client.MaxResults;

                // Uses the same placeholder replacement and parsing as the primary query, so the
                // window opens on the configured expression.
                var initial_query_expression = SearchParsing.ParseSearchExpression(context.ReplacePlaceholders(settings?.SearchExpression));
                var presenter = new SearchWindowPresenter<SearchWindowViewModel>(
                    context.Logger,
                    search_window_view_model,
                    settings?.SearchFormOptions,
                    initial_query_expression
                    );

                // The window's only route to the API: a failed or cancelled lookup gives null
                // instead of throwing, and its error has already been logged and reported by
                // LookupItems.
                presenter.SearchFunction = (SearchExpression new_query, bool force_refresh, int paging_size) =>
                {
                    var outcome = LookupItems(context, client, settings, paging_size, new_query, out IEnumerable<object> items);
                    if (outcome == ActionResult.Success)
                    {
                        return items;
                    }
                    return null;
                };

                context.Logger.LogInformation($"Showing {search_window_view_model.WindowTitle} Window");

                // Only a true result counts as confirmation; false or null fall through to Cancel.
                if (DialogUtil.ShowSearchWindow(presenter, context, settings?.SearchFormOptions?.FormPosition, out object selection) == true)
                {
                    if (settings != null)
                    {
                        // The search field and sort field keep their previous values when the
                        // window has nothing selected, but SortOrder resets to None when no sort
                        // column is chosen.
                        settings.SearchFormOptions.SearchField = search_window_view_model.SelectedSearchField?.Name ?? settings.SearchFormOptions.SearchField;
                        settings.SearchFormOptions.SortField = search_window_view_model.SortingDisplayMember?.Name ?? settings.SearchFormOptions.SortField;
                        settings.SearchFormOptions.SortOrder = search_window_view_model.SortingDisplayMember?.SortOrder ?? SortOrder.None;
                    }
                    // The window yields one object, so it is wrapped in a one-element array, and
                    // the field ends up with a single value even after a list search.
                    selected_items = new[] { selection };
                    return ActionResult.Success;
                }

                return ActionResult.Cancel;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ShowSearchForm Ex: {ex.Message}");
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Blocks on the handler's async lookup with GetAwaiter().GetResult() and turns exceptions
        /// into an ActionResult. An AggregateException that holds an OperationCanceledException
        /// gives Cancel; any other exception is logged, shown to the user, and gives Failure.
        /// search_results is null whenever the result is not Success.
        /// </summary>
        internal ActionResult LookupItems(IContext context, AffinityClient client, SearchSettings settings, int paging_size, SearchExpression query, out IEnumerable<object> search_results)
        {
            context.Logger.LogInformation($"Executing query: {settings?.SearchExpression ?? "default"}");

            search_results = null;

            try
            {
                search_results = _searchHandler.LookupItems(context, client, paging_size, query).GetAwaiter().GetResult();

                // Count() enumerates the results only to produce this log line.
                context.Logger.LogInformation($"Search returned {search_results?.Count() ?? 0} result(s)");

                return ActionResult.Success;
            }
            catch (AggregateException ae)
            {
                foreach (var ex in ae.Flatten().InnerExceptions)
                {
                    if (ex is OperationCanceledException)
                    {
                        context.Logger.LogInformation(ex.Message);
                        return ActionResult.Cancel;
                    }
                    else
                    {
                        context.Logger.LogWarning(ex, ex.ToString());
                        context.LogUserErrorMessage($"LookupItems Ex: {ex.Message}");
                    }
                }
                return ActionResult.Failure;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"LookupItems Ex: {ex.Message}");
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Builds a TRequest from an AND expression by matching each statement's field name,
        /// ignoring case, to a public property of the request and setting the value through
        /// CommonFunctions.SetQueryValue. Any other kind of expression yields a request with
        /// default values.
        /// </summary>
        public static TRequest QueryConvert<TRequest>(SearchExpression search_expression)
           where TRequest : BaseSearchPaginatedRequest, new()
        {
            var request = new TRequest();
            if (search_expression is AndSearchExpression and_search_expression)
            {
                var search_statements = and_search_expression.Where(x => x is SearchStatement).Cast<SearchStatement>();
                bool contains_set = false;
                bool starts_set = false;
                bool contains_searched = false;
                // Keys are lower-cased property names mapped to the real names, for example
                // 'fileas' to 'FileAs'; ToDictionary throws if two properties differ only in case.
                var properties = typeof(TRequest).GetProperties().ToDictionary(x => x.Name.ToLowerInvariant(), x => x.Name);
                // SearchMethod is used for setting the method of search if the Expression uses the Contains or StartsWith methods
                properties.Remove(nameof(request.SearchMethod).ToLowerInvariant());

                foreach (SearchStatement search_statement in search_statements)
                {
                    try
                    {
                        // the first STARTSWITH or CONTAINS statement sets the search method, statements of the other kind are ignored
                        if (!contains_set)
                        {
                            // Only the first Contains or StartsWith statement picks SearchMethod;
                            // statements with other comparisons do not set contains_set, so a
                            // later Contains or StartsWith can still make the choice.
                            switch (search_statement.Comparison)
                            {
                                case SearchOperatorTypes.Contains:
                                    request.SearchMethod = "CONTAINS";
                                    contains_searched = true;
                                    contains_set = true;
                                    break;
                                case SearchOperatorTypes.StartsWith:
                                    request.SearchMethod = "STARTSWITH";
                                    starts_set = true;
                                    contains_set = true;
                                    break;
                                default:
                                    break;
                            }
                        }
                        // A statement is applied only when its comparison matches the chosen
                        // method. For example, 'Name startswith A' followed by 'Ref contains B'
                        // sets STARTSWITH and Name only, and Ref is skipped; statements with any
                        // other comparison are never applied.
                        if ((search_statement.Comparison == SearchOperatorTypes.Contains && contains_searched)
                            || (search_statement.Comparison == SearchOperatorTypes.StartsWith && starts_set))
                        {
                            // Fields with no matching property are skipped, and SearchMethod was
                            // removed from the map, so a statement cannot overwrite the method
                            // through it.
                            if (properties.TryGetValue(search_statement.Field.ToLowerInvariant(), out var converted_value))
                                CommonFunctions.SetQueryValue(request, converted_value, search_statement.Value);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return request;
        }
    }
}
