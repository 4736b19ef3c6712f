/*
 * Looks up Microsoft Graph users through a OneDrive client and fills a field's display and hidden
 * value lists, either directly or through a search window where the user picks one user.
 * SettingDefinitions registers the field settings. LoadKfiSearchUsersSettings reads them back into
 * a SearchUsersSettings object, and that one object is passed down every call path.
 * GetFieldValuesAsync and ShowBrowseDialogAsync both create a client and call
 * PerformFieldBrowseOrLookup. That method chooses between the primary query, the list of available
 * items and the search window. LookupItems wraps DoLookupItems, which queries users and, when
 * needed, fetches more detail for each user. After a successful browse, the search window's field
 * and sort choices are written back into hidden settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Connectors.Microsoft.OneDrive.Common;
using PriraTor.Connectors.Microsoft.OneDrive.Common.Search;
using PriraTor.Connectors.Microsoft.OneDrive.UI.Forms;
using PriraTor.Connectors.Microsoft.OneDrive.UI.WPF;
using PriraTor.Connectors.Microsoft.OneDrive.UI.WPF.ViewModels;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Graph;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Microsoft.OneDrive.Library;

namespace PriraTor.Connectors.Microsoft.OneDrive.Client.Actions
{
    /// <summary>
    /// Browse action for a field; apart from the connector it keeps no state between calls, because
    /// each call rebuilds its settings from the ISettings it is given.
    /// </summary>
    internal class SearchUsers : IAsyncKfiBrowse
    {
        /// <summary>
        /// Used only to create the OneDriveClient at the start of GetFieldValuesAsync and
        /// ShowBrowseDialogAsync.
        /// </summary>
        private readonly Connector _connector;
        /// <summary>
        /// Each key both registers a setting in SettingDefinitions and reads it back in the Load
        /// methods, so the two sides must use the same key.
        /// </summary>
        private const string SEARCH_EXPRESSION = "SearchExpression";
        private const string SEARCH_RESULT_TYPE = "SearchResultType";
        private const string SEARCH_FALLBACK_ACTION = "SearchFallbackAction";
        private const string EXISTING_VALUE_ACTION = "ExistingValueAction";
        private const string DISPLAY_AS_LIST = "DisplayAsList";
        private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
        private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";
        private const string MAX_RESULTS = "MaxResults";
        /// <summary>
        /// The four SearchForm keys are hidden settings for the search window's state;
        /// LoadSearchFormOptions reads all four, but SaveSearchFormOptions writes back only field,
        /// sort field and sort direction.
        /// </summary>
        private const string SearchFormPosition = "SearchFormPosition";
        private const string SearchFormSearchField = "SearchFormSearchField";
        private const string SearchFormSortField = "SearchFormSortField";
        private const string SearchFormSortDirection = "SearchFormSortDirection";
        /// <summary>
        /// Choice lists hold the description of each enum value, so the stored setting value is a
        /// description string that LoadKfiSearchUsersSettings turns back into the enum with
        /// GetValue.
        /// </summary>
        private static readonly string[] SEARCH_RESULT_TYPES = Enum.GetValues(typeof(SearchResultTypes))
            .Cast<SearchResultTypes>().Select(i => i.GetDescription()).ToArray();
        private static readonly string[] SEARCH_FALLBACK_ACTIONS = Enum.GetValues(typeof(SearchFallbackActions))
            .Cast<SearchFallbackActions>().Select(i => i.GetDescription()).ToArray();
        private static readonly string[] EXISTING_VALUE_ACTIONS = Enum.GetValues(typeof(ExistingValueActions))
            .Cast<ExistingValueActions>().Select(i => i.GetDescription()).ToArray();

        /// <summary>
        /// The connector is kept for client creation only; nothing else is done at construction.
        /// </summary>
        public SearchUsers(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers the visible settings with their defaults, hooks the browse handler, then adds
        /// the four hidden search-form settings, which start empty.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            // The default expression compares DisplayName with a placeholder; ExecutePrimaryQuery
            // replaces placeholders only at query time, so the stored text keeps the placeholder.
            kfi_field_settings.AddBrowseSetting(SEARCH_EXPRESSION, "Search Expression", 
                "The Search expression to use.", ConnectorBrowseButtons.LookupAndBrowse, ConnectorEditModes.AllowUserEdit, 
                "{DisplayName} contains {<<F1>>}");
            kfi_field_settings.AddListSetting(SEARCH_RESULT_TYPE, "Primary Search Result Type", 
                "Select return type for search results when using the Primary query", ConnectorEditModes.ForceValueFromList, 
                SearchResultTypes.FirstItem.GetDescription(), SEARCH_RESULT_TYPES);
            kfi_field_settings.AddListSetting(SEARCH_FALLBACK_ACTION, "Search Fallback Action", 
                "What to do when search returns 0 results", ConnectorEditModes.ForceValueFromList, 
                SearchFallbackActions.Ignore.GetDescription(), SEARCH_FALLBACK_ACTIONS);
            kfi_field_settings.AddListSetting(EXISTING_VALUE_ACTION, "Existing Value Action", 
                "Action to perform when field already has a value", ConnectorEditModes.ForceValueFromList, 
                ExistingValueActions.ReplaceExisting.GetDescription(), EXISTING_VALUE_ACTIONS);
            kfi_field_settings.AddCheckBoxSetting(DISPLAY_AS_LIST, "Display Results as List", 
                "If checked, displays search results as a list.", "true", "false", false);
            kfi_field_settings.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", 
                "Specify the fields and formatting to use to return values for the selected item.", ConnectorBrowseButtons.LookupAndBrowse, ConnectorEditModes.AllowUserEdit, "{DisplayName}");
            kfi_field_settings.AddBrowseSetting(HIDDEN_VALUE_FORMAT, "Hidden Value Format", 
                "Specify the fields and formatting to use to return values for the selected item into the Hidden KFI Partner field.", 
                ConnectorBrowseButtons.LookupAndBrowse, ConnectorEditModes.AllowUserEdit, "{Id}");
            // No validation is set, so any text can be stored here; LoadKfiSearchUsersSettings
            // reads it back with ValueAsInt32(200).
            kfi_field_settings.AddTextSetting(MAX_RESULTS, "Max Results", "The Maximum number of results to return.", 
                ConnectorTextBoxValidations.None, $"{200}");
            // Without this handler, the browse button on the three browse settings would not open
            // the property picker.
            kfi_field_settings.SettingBrowsing += OnSettingBrowsing;

            kfi_field_settings.AddTextSetting(SearchFormPosition, "Search Form Position", "", ConnectorTextBoxValidations.None, "");
            // Hidden from the user; these values are written only by code, through
            // SaveSearchFormOptions or the FormPosition setting object.
            kfi_field_settings[SearchFormPosition].Visible = false;
            kfi_field_settings.AddTextSetting(SearchFormSearchField, "Search Form - Search Field", "", ConnectorTextBoxValidations.None, "");
            kfi_field_settings[SearchFormSearchField].Visible = false;
            kfi_field_settings.AddTextSetting(SearchFormSortField, "Search Form - Sort Field", "", ConnectorTextBoxValidations.None, "");
            kfi_field_settings[SearchFormSortField].Visible = false;
            kfi_field_settings.AddTextSetting(SearchFormSortDirection, "Search Form - Sort Direction", "", ConnectorTextBoxValidations.None, "");
            kfi_field_settings[SearchFormSortDirection].Visible = false;

            return true;
        }

        /// <summary>
        /// Chooses the type whose properties the picker lists: User for the two format settings and
        /// the search expression. Any other id gives null, and OnSettingBrowsing then shows no
        /// dialog.
        /// </summary>
        private Type ResolveSearchType(SearchUsersSettings options, string setting)
        {
            switch (setting)
            {
                case DISPLAY_VALUE_FORMAT:
                case HIDDEN_VALUE_FORMAT:
                    return typeof(User);
                case SEARCH_EXPRESSION:
                    return typeof(User);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Opens ChoosePropertyItemsForm for User properties when a browse setting's button is
        /// pressed, and stores the dialog's string as the new value only on OK.
        /// </summary>
        protected void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            // The dialog gets "{" as prefix and this suffix. For the format settings the suffix
            // only closes the brace. For the search expression it adds a contains clause shaped
            // like the default expression.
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
                var search_users_settings = LoadKfiSearchUsersSettings(e.Context, e.ActionSettings);
                // The current text is handed to the dialog as its starting value.
                var initial_value = e.ActionSettings[e.CurrentSetting.Id].Value;
                var search_type = ResolveSearchType(search_users_settings, e.CurrentSetting.Id);
                var prefix = "{";
                var suffix = ResolveSuffix(e.CurrentSetting.Id);

                // A null type (an id ResolveSearchType does not know) leaves e.NewValue unset, so
                // the setting keeps its value.
                if (search_type != null)
                {
                    using (ChoosePropertyItemsForm dlg = new ChoosePropertyItemsForm(search_type, prefix, suffix, initial_value))
                    {
                        dlg.FormName = search_type.Name + " Placeholders";
                        // Cancel or close leaves NewValue unset, so the stored setting is
                        // unchanged.
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            e.NewValue = dlg.ReturnString;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and shown to the user but not rethrown, so the settings editor
                // continues with the old value.
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage($"OnSettingBrowsing Ex: {ex.Message}");
            }
        }

        /// <summary>
        /// Builds a snapshot of the field settings. The display and hidden formats have
        /// placeholders replaced here, once. The search expression stays raw and is replaced again
        /// at each query. The SearchFormOptions object is later changed by ShowSearchForm and saved
        /// by ShowBrowseDialogAsync.
        /// </summary>
        private SearchUsersSettings LoadKfiSearchUsersSettings(IContext context, ISettings action_settings)
        {
            return new SearchUsersSettings()
            {
                SearchExpression = action_settings[SEARCH_EXPRESSION].Value,
                MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200),
                PrimarySearchResultType = action_settings[SEARCH_RESULT_TYPE].Value.GetValue<SearchResultTypes>(),
                SearchFallbackAction = action_settings[SEARCH_FALLBACK_ACTION].Value.GetValue<SearchFallbackActions>(),
                ExistingValueAction = action_settings[EXISTING_VALUE_ACTION].Value.GetValue<ExistingValueActions>(),
                DisplayAsList = action_settings[DISPLAY_AS_LIST].Checked,
                DisplayValueFormat = context.ReplacePlaceholders(action_settings[DISPLAY_VALUE_FORMAT].Value),
                HiddenValueFormat = context.ReplacePlaceholders(action_settings[HIDDEN_VALUE_FORMAT].Value),
                SearchFormOptions = LoadSearchFormOptions(action_settings)
            };
        }

        /// <summary>
        /// FormPosition takes the setting object itself rather than its Value; ShowSearchForm
        /// passes that object to DialogUtil.ShowSearchWindow.
        /// </summary>
        private SearchFormOptions LoadSearchFormOptions(ISettings action_settings)
        {
            return new SearchFormOptions()
            {
                FormPosition = action_settings[SearchFormPosition],
                SearchField = action_settings[SearchFormSearchField].Value,
                SortField = action_settings[SearchFormSortField].Value,
                SortOrder = ParseSortOrder(action_settings[SearchFormSortDirection].Value)
            };
        }

        /// <summary>
        /// Exact, case-sensitive match. The empty default and any other text give SortOrder.None.
        /// SortOrderToString writes null for None, and null reads back here as None.
        /// </summary>
        private static SortOrder ParseSortOrder(string sort_order)
        {
            switch (sort_order)
            {
                case "Ascending":
                    return SortOrder.Ascending;
                case "Descending":
                    return SortOrder.Descending;
                default:
                    return SortOrder.None;
            }
        }

        /// <summary>
        /// True whenever a hidden format is set; with the "{Id}" default this holds unless the user
        /// clears the setting.
        /// </summary>
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = !String.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);
            return ActionResult.Success;
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            // A checked DisplayAsList makes the field a multi-value list; otherwise it holds
            // single text.
            field_type = kfi_field_settings[DISPLAY_AS_LIST].Checked ? KfiFieldTypes.MultiValueList : KfiFieldTypes.SingleValueText;
            return ActionResult.Success;
        }

        /// <summary>
        /// Fills the value lists without saving search-form choices. If the client cannot be
        /// created, the result is Error and both lists are left untouched.
        /// </summary>
        public async Task<ActionResult> GetFieldValuesAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values, System.Threading.CancellationToken cancellation_token)
        {
            try
            {
                if (!_connector.CreateClient(context, connection_settings, out OneDriveClient client))
                    return ActionResult.Error;

                // The first entry of display_values is the field's current value, and
                // PerformFieldBrowseOrLookup uses it to pick the existing-value action.
                var search_users_settings = LoadKfiSearchUsersSettings(context, kfi_field_settings);
                return await PerformFieldBrowseOrLookup(context, client, search_users_settings, display_values, hidden_values, cancellation_token);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"GetFieldValuesAsync Ex: {ex.Message}");
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Same path as GetFieldValuesAsync, but it also persists the search window's field and
        /// sort choices.
        /// </summary>
        public async Task<ActionResult> ShowBrowseDialogAsync(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values,
            System.Threading.CancellationToken cancellation_token)
        {
            try
            {
                if (!_connector.CreateClient(context, connection_settings, out OneDriveClient client))
                    return ActionResult.Error;

                var search_users_settings = LoadKfiSearchUsersSettings(context, kfi_field_settings);
                var result = await PerformFieldBrowseOrLookup(context, client, search_users_settings, display_values, hidden_values, cancellation_token);
                // Only Success saves; Warning (cancel or nothing chosen) and Error leave the
                // hidden settings as they were. The options saved are those ShowSearchForm changed
                // in the shared settings object.
                if (result == ActionResult.Success)
                {
                    SaveSearchFormOptions(search_users_settings.SearchFormOptions, kfi_field_settings);
                }

                return result;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ShowBrowseDialogAsync Ex: {ex.Message}");
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Writes back the search field, sort field and sort direction; FormPosition is not written
        /// here.
        /// </summary>
        private void SaveSearchFormOptions(SearchFormOptions options, ISettings action_settings)
        {
            action_settings[SearchFormSearchField].Value = options.SearchField;
            action_settings[SearchFormSortField].Value = options.SortField;
            action_settings[SearchFormSortDirection].Value = SortOrderToString(options.SortOrder);
        }

        /// <summary>
        /// Inverse of ParseSortOrder; None gives null, so the direction setting is cleared.
        /// </summary>
        private string SortOrderToString(SortOrder sort_order)
        {
            switch (sort_order)
            {
                case SortOrder.Ascending:
                    return "Ascending";
                case SortOrder.Descending:
                    return "Descending";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Decides how to get results, then formats them into the lists. An existing first display
        /// value triggers ExistingValueAction; an empty list or empty first entry runs the primary
        /// query.
        /// </summary>
        public async Task<ActionResult> PerformFieldBrowseOrLookup(IContext context, OneDriveClient client, SearchUsersSettings search_users_settings, List<string> display_values, List<string> hidden_values, System.Threading.CancellationToken cancellation_token)
        {
            IEnumerable<object> results = null;
            // Starts as Warning, so an ExistingValueAction outside the four cases leaves both
            // lists untouched and returns Warning.
            ActionResult result = ActionResult.Warning;
            if (!String.IsNullOrEmpty(display_values.FirstOrDefault()))
            {
                switch (search_users_settings.ExistingValueAction)
                {
                    case ExistingValueActions.KeepExisting:
                        // KeepExisting returns before any query, and the lists keep their current
                        // values.
                        return ActionResult.Success;
                    case ExistingValueActions.ReplaceExisting:
                        (result, results) = await ExecutePrimaryQuery(context, client, search_users_settings, cancellation_token);
                        break;
                    case ExistingValueActions.ShowAvailableItems:
                        (result, results) = await ShowAvailableItems(context, client, search_users_settings, cancellation_token);
                        break;
                    case ExistingValueActions.ShowSearchForm:
                        (result, results) = ShowSearchForm(context, client, search_users_settings, null, cancellation_token);
                        break;
                }
            }
            else
            {
                (result, results) = await ExecutePrimaryQuery(context, client, search_users_settings, cancellation_token);
            }

            // Only Success changes the lists. Each result object is formatted with both formats
            // into a (display, hidden) pair, then sorted by display text. For example, users "Bo"
            // and "Al" with formats "{DisplayName}" and "{Id}" give display ["Al","Bo"] with their
            // Ids in the same order.
            if (result == ActionResult.Success)
            {
                var formatted_results = results?.Select(i => (
                    ObjectPlaceholderReplacer.Replace(context.Logger, search_users_settings.DisplayValueFormat, i),
                    ObjectPlaceholderReplacer.Replace(context.Logger, search_users_settings.HiddenValueFormat, i)
                    ));
                var sorted_results = formatted_results?.OrderBy(formatted_value => formatted_value.Item1).ToList();

                // The display list is cleared even when results is null (the Ignore fallback
                // returns Success with null), so a search with no match empties the field.
                display_values.Clear();
                // Without a hidden format, the hidden list is neither cleared nor filled, and
                // keeps whatever the caller passed in.
                if (!string.IsNullOrEmpty(search_users_settings.HiddenValueFormat))
                {
                    hidden_values.Clear();
                }
                if (sorted_results != null)
                {
                    display_values.AddRange(sorted_results.Select(i => i.Item1));
                    if (!string.IsNullOrEmpty(search_users_settings.HiddenValueFormat))
                    {
                        hidden_values.AddRange(sorted_results.Select(i => i.Item2));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Runs the configured search and applies the result type. If it finds nothing, the
        /// fallback action decides. Cancellation gives Warning, and other failures give Error.
        /// </summary>
        internal async Task<(ActionResult, IList<object>)> ExecutePrimaryQuery(
            IContext context, OneDriveClient client, 
            SearchUsersSettings search_users_settings, System.Threading.CancellationToken cancellation_token)
        {
            try
            {
                IList<object> items = null;
                // An empty search expression skips the query entirely; items stays null and
                // control goes straight to the fallback switch.
                if (!String.IsNullOrEmpty(search_users_settings.SearchExpression))
                {
                    // Placeholders are replaced before parsing, so the query uses the current
                    // field values each time it runs.
                    var search_expression = SearchParsing.ParseSearchExpression(context.ReplacePlaceholders(search_users_settings.SearchExpression));
                    context.Logger.LogInformation($"Executing primary query");
                    var (result_code, query_items) = await LookupItems(context, client, search_users_settings, search_expression, cancellation_token);
                    items = query_items;
                    // A failed or cancelled lookup returns at once; the fallback is not tried.
                    if (result_code != ActionResult.Success)
                        return (result_code, null);
                }

                if (items != null && items.Any())
                {
                    switch (search_users_settings.PrimarySearchResultType)
                    {
                        // FirstItem keeps only the first user in the order the lookup returned,
                        // before any sorting.
                        case SearchResultTypes.FirstItem:
                            context.Logger.LogInformation($"Returning first item");
                            return (ActionResult.Success, items.Take(1).ToArray());
                        // Putting default above AllItems makes unknown result types behave like
                        // AllItems.
                        default:
                        case SearchResultTypes.AllItems:
                            context.Logger.LogInformation($"Returning all items");
                            // allow user to pick if more than 1 found
                            if (!search_users_settings.DisplayAsList && items.Count() > 1)
                            {
                                return ShowSearchForm(context, client, search_users_settings, items, cancellation_token);
                            }
                            // Reached with DisplayAsList set or with exactly one hit; all hits are
                            // returned without a dialog.
                            return (ActionResult.Success, items.ToArray());
                    }
                }

                // Reached when there was no expression or the query found no users.
                switch (search_users_settings.SearchFallbackAction)
                {
                    case SearchFallbackActions.ShowAvailableItems:
                        return await ShowAvailableItems(context, client, search_users_settings, cancellation_token);
                    case SearchFallbackActions.ShowSearchForm:
                        return ShowSearchForm(context, client, search_users_settings, null, cancellation_token);
                    default:
                    case SearchFallbackActions.Ignore:
                        context.Logger.LogInformation($"No items to return");
                        // Success with null results; PerformFieldBrowseOrLookup then clears the
                        // display list.
                        return (ActionResult.Success, null);
                }
            }
            catch (AggregateException ex)
            {
                // Inner exceptions are checked in order. The first cancellation returns Warning at
                // once, and any failures before it have already been logged. If no inner exception
                // is a cancellation, the result is Error.
                foreach (Exception i in ex.Flatten().InnerExceptions)
                {
                    if (i is TaskCanceledException || i is OperationCanceledException)
                    {
                        context.Logger.LogInformation(i.Message);
                        return (ActionResult.Warning, null);
                    }
                    else
                    {
                        context.Logger.LogWarning(i, i.ToString());
                        context.LogUserErrorMessage($"ExecutePrimaryQuery Ex: {i.Message}");
                    }
                }
                return (ActionResult.Error, null);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ExecutePrimaryQuery Ex: {ex.Message}");
                return (ActionResult.Error, null);
            }
        }

        /// <summary>
        /// Re-runs the search expression and either returns every hit as a list or opens the search
        /// window preloaded with the hits. With zero hits the window opens empty, because
        /// ShowSearchForm only preloads a non-empty set.
        /// </summary>
        internal async Task<(ActionResult, IList<object>)> ShowAvailableItems(IContext context, OneDriveClient client, SearchUsersSettings search_users_settings, System.Threading.CancellationToken cancellation_token)
        {
            try
            {
                IEnumerable<object> items = null;
                context.Logger.LogInformation($"Searching for available items");

                var search_expression = SearchParsing.ParseSearchExpression(context.ReplacePlaceholders(search_users_settings.SearchExpression));
                var (result_code, result_items) = await LookupItems(context, client, search_users_settings, search_expression, cancellation_token);
                items = result_items;
                if (result_code != ActionResult.Success)
                {
                    return (result_code, null);
                }

                // With DisplayAsList the user does not pick one; every hit is returned.
                if (search_users_settings.DisplayAsList)
                {
                    context.Logger.LogInformation($"Returning results as list");
                    return (ActionResult.Success, items.ToArray());
                }

                return ShowSearchForm(context, client, search_users_settings, items, cancellation_token);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ShowAvailableItems Ex: {ex.Message}");
                return (ActionResult.Error, null);
            }
        }

        /// <summary>
        /// Builds the users view model, typed as the base SearchWindowViewModel that the presenter
        /// expects.
        /// </summary>
        private SearchWindowViewModel GenerateSearchViewModel()
        {
            return new SearchUsersViemModel();
        }

        /// <summary>
        /// Opens the search window and returns the single chosen object. Cancel gives Warning with
        /// null, and an exception gives Error. The window's own searches go through LookupItems
        /// with the same client and token.
        /// </summary>
        internal (ActionResult result, IList<object> objects) ShowSearchForm(IContext context, OneDriveClient client, SearchUsersSettings search_users_settings, IEnumerable<object> initial_search_results, System.Threading.CancellationToken cancellation_token)
        {
            try
            {
                var search_view_model = GenerateSearchViewModel();
                // Preloads only a non-empty set; otherwise the view model starts with its own
                // default items.
                if (initial_search_results != null && initial_search_results.Any())
                {
                    search_view_model.Items = new System.Collections.ObjectModel.ObservableCollection<object>(initial_search_results?.ToList());
                }

                // never refresh as this will cause another call back to OneDrive
                search_view_model.AllowRefresh = false;

                var search_expression = SearchParsing.ParseSearchExpression(context.ReplacePlaceholders(search_users_settings?.SearchExpression));

                var presenter = new SearchWindowPresenter<SearchWindowViewModel>(context.Logger, search_view_model, search_users_settings?.SearchFormOptions, search_expression);
                // The presenter calls this for each new query typed in the window; a failed or
                // cancelled lookup gives the window null instead of items.
                presenter.SearchFunction = async (SearchExpression new_query, bool force_refresh) =>
                {
                    var (result_code, items) = await LookupItems(context, client, search_users_settings, new_query, cancellation_token);
                    return (result_code == ActionResult.Success) ? items : null;
                };

                context.Logger.LogInformation($"Showing {search_view_model.WindowTitle} Window");

                object selected_object;
                // ShowSearchWindow's result is compared with true, so any other result counts as
                // cancel and returns Warning.
                if (DialogUtil.ShowSearchWindow(presenter, context, search_users_settings?.SearchFormOptions?.FormPosition, out selected_object) == true)
                {
                    if (search_users_settings != null)
                    {
                        // Records the window's search field and sort in the shared options so
                        // ShowBrowseDialogAsync can save them. A missing field or sort member
                        // keeps the old field name, but the sort order then falls back to None.
                        search_users_settings.SearchFormOptions.SearchField = search_view_model.SelectedSearchField?.Name ?? search_users_settings.SearchFormOptions.SearchField;
                        search_users_settings.SearchFormOptions.SortField = search_view_model.SortingDisplayMember?.Name ?? search_users_settings.SearchFormOptions.SortField;
                        search_users_settings.SearchFormOptions.SortOrder = search_view_model.SortingDisplayMember?.SortOrder ?? SortOrder.None;
                    }

                    // The selection is wrapped in a one-element array so it follows the same
                    // formatting path as query results.
                    return (ActionResult.Success, new object[] { selected_object });
                }
                else
                    return (ActionResult.Warning, null);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ShowSearchForm Ex: {ex.Message}");
                return (ActionResult.Error, null);
            }
        }

        /// <summary>
        /// Collects every property named in the display and hidden formats. It runs
        /// SearchUsersAsync for a non-empty query, or GetUsersAsync for all users otherwise. Any
        /// user missing one of those properties is then refetched in detail. A failed,
        /// non-cancelled call throws, and LookupItems turns that into Error.
        /// </summary>
        private async Task<IList<object>> DoLookupItems(IContext context, OneDriveClient client, SearchUsersSettings search_users_settings, SearchExpression query, System.Threading.CancellationToken cancellation_token)
        {
            var properties = ObjectPlaceholderReplacer.ExtractFormatProperties(context.Logger, search_users_settings.DisplayValueFormat);
            properties.AddRange(ObjectPlaceholderReplacer.ExtractFormatProperties(context.Logger, search_users_settings.HiddenValueFormat));

            List<object> users = new List<object>();
            List<User> response_users = null;

            if (query?.Any() == true)
            {
                var search_result = await client.SearchUsersAsync(query, null, cancellation_token).ConfigureAwait(false);
                // A cancelled result does not throw; its Value is used as is, and a null Value
                // yields no users through the ?? below.
                if (!search_result.Success && !search_result.Cancelled)
                {
                    throw new Exception(search_result.ErrorMessage);
                }
                response_users = search_result.Value;
            }
            else
            {
                var search_result = await client.GetUsersAsync(cancellation_token).ConfigureAwait(false);
                if (!search_result.Success && !search_result.Cancelled)
                {
                    throw new Exception(search_result.ErrorMessage);
                }
                response_users = search_result.Value;
            }

            foreach (var user in response_users ?? Enumerable.Empty<User>())
            {
                // A user needs detail when any format property reads null on the listed object;
                // each such user costs one more GetUserAsync request limited to those properties.
                var requires_additional_detail = properties?.Any(x => new InstancePropertyReader(x).ReadValue(user) == null);
                if (requires_additional_detail == true)
                {
                    var detail_response = await client.GetUserAsync(user.Id, properties, cancellation_token).ConfigureAwait(false);
                    if (!detail_response.Success)
                    {
                        if (!detail_response.Cancelled)
                        {
                            throw new Exception(detail_response.ErrorMessage);
                        }

                        // A cancelled detail request drops only this user, and the loop goes on
                        // with the rest.
                        continue;
                    }

                    var user_detail = detail_response.Value;

                    // custom evaluators
                    foreach (var property_name in properties)
                    {
                        if (new InstancePropertyReader(property_name).ReadValue(user) == null)
                        {
                            if (property_name.ToLowerInvariant() == "drive")
                            {
                                var drive_response = await client.GetUserDriveAsync(user_detail.Id, cancellation_token).ConfigureAwait(false);
                                if (!drive_response.Success)
                                {
                                    // A cancelled drive request leaves Drive unset, but the user
                                    // is still added.
                                    if (!drive_response.Cancelled)
                                    {
                                        throw new Exception(drive_response.ErrorMessage);
                                    }
                                }
                                else
                                {
                                    user_detail.Drive = drive_response.Value;
                                }
                            }
                        }
                    }

                    // The detailed object replaces the listed one, so formatting sees the fetched
                    // properties.
                    users.Add(user_detail);
                }
                else
                {
                    users.Add(user);
                }
            }

            return users;
        }

        /// <summary>
        /// Turns DoLookupItems into a result pair: Success with the user list, Warning on
        /// cancellation, and Error (with a message for the user) on any other exception. No
        /// exception escapes to the caller.
        /// </summary>
        internal async Task<(ActionResult, IList<object>)> LookupItems(IContext context, OneDriveClient client, SearchUsersSettings search_users_settings, SearchExpression query, System.Threading.CancellationToken cancellation_token)
        {
            // Logs the raw, unreplaced expression, or "default" when there are no settings or
            // expression.
            context.Logger.LogInformation($"Executing query: {search_users_settings?.SearchExpression ?? "default"}");

            try
            {
                var users = await DoLookupItems(context, client, search_users_settings, query, cancellation_token).ConfigureAwait(false);
                context.Logger.LogInformation($"Search returned {users?.Count() ?? 0} result(s)");
                return (ActionResult.Success, users);
            }
            catch (AggregateException ex)
            {
                // Handled the same way as in ExecutePrimaryQuery: the first cancellation returns
                // Warning, and earlier failures are logged.
                foreach (Exception i in ex.Flatten().InnerExceptions)
                {
                    if (i is TaskCanceledException || i is OperationCanceledException)
                    {
                        context.Logger.LogInformation(i.Message);
                        return (ActionResult.Warning, null);
                    }
                    else
                    {
                        context.Logger.LogWarning(i, i.ToString());
                        context.LogUserErrorMessage($"LookupItems Ex: {i.Message}");
                    }
                }
                return (ActionResult.Error, null);
            }
            catch (OperationCanceledException ex)
            {
                // A plain cancellation, including TaskCanceledException, which derives from it,
                // counts as Warning, not Error.
                context.Logger.LogInformation(ex.Message);
                return (ActionResult.Warning, null);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"LookupItems Ex: {ex.Message}");
                return (ActionResult.Error, null);
            }
        }
    }
}
