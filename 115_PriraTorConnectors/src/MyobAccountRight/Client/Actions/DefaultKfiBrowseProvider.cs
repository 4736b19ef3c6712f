/*
 * Provides the browse and lookup behaviour for a KFI field against the accounting API client,
 * driven by per-field settings. SettingDefinitions registers the settings. Each GetFieldValues or
 * ShowBrowseDialog call reads them into a BrowseOptions value and hands it to
 * PerformFieldBrowseOrLookup. That method picks an action from whether the field already holds a
 * value: keep it, run the primary query, list available items, or open a search form.
 * ExecutePrimaryQuery falls back to one of the other actions when nothing matches, and every data
 * fetch goes through LookupItems, which dispatches on the lookup type to one ApiClient method.
 * Chosen objects are turned into display and hidden strings by replacing {Property} placeholders
 * with values read from each object.
 */
using PriraTor.Connectors.MyobAccountRight.Forms;
using PriraTor.Connectors.MyobAccountRight.Library;
using PriraTor.Connectors.MyobAccountRight.OData;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PriraTor.Connectors.MyobAccountRight.Client.Actions
{
  /// <summary>
  /// Holds no per-call state: apart from the connector, its only fields are constant lists built
  /// once in the constructor, and every call passes its settings through explicitly.
  /// </summary>
  internal class DefaultKfiBrowseProvider : IKfiBrowse
  {
    #region Actions

    /// <summary>
    /// Setting keys, used both when the settings are declared in SettingDefinitions and when they
    /// are read back in LoadBrowseOptions, so one constant keeps both sides on the same key.
    /// </summary>
    private const string BROWSE_MODE = "BrowseMode";
    private const string PRIMARY_QUERY = "PrimaryQuery";
    private const string PRIMARY_QUERY_RESULT_TYPE = "PrimaryQueryResultType";
    private const string PRIMARY_QUERY_FALLBACK_ACTION = "PrimaryQueryFallbackAction";
    private const string EXISTING_VALUE_ACTION = "ExistingValueAction";
    private const string ADDITIONAL_SEARCH_FILTER = "AdditionalSearchFilter";
    private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
    private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";
    private const string DISPLAY_AS_LIST = "DisplayAsList";
    private const string USE_CACHING = "UseCaching";
    /// <summary>
    /// Key of a hidden setting whose ISetting object, not its text, is handed to the search form.
    /// </summary>
    private const string SEARCH_FORM_POSITION = "SearchFormPosition";

    #endregion Actions

    #region Browse Modes

    // Hardcoded list of supported browse lookup
    private readonly string[] BROWSE_MODES = new string[]
    {
      SELECT_ACTIVITY,
      SELECT_ACCOUNT,
      SELECT_CATEGORY,
      SELECT_CURRENCY,
      SELECT_CUSTOMER,
      SELECT_EMPLOYEE,
      SELECT_INVENTORY_ITEM,
      SELECT_JOB,
      SELECT_PURCHASE_BILL,
      SELECT_PURCHASE_ORDER,
      SELECT_SALE_INVOICE,
      SELECT_SALE_ORDER,
      SELECT_SUPPLIER,
      SELECT_TAXCODE
    };

    // Display Name define here as we need to map them to Type in a Switch operation, so need to ensure that are only defined once
    private const string SELECT_ACCOUNT = "Select Account";
    /// <summary>
    /// These display texts are the items of the Browse Mode list and also the case labels in
    /// LookupTypeFromBrowseMode, which matches them exactly; adding a mode needs an entry here, in
    /// BROWSE_MODES, in LookupTypes and in the switches of LookupTypeFromBrowseMode, ShowSearchForm
    /// and LookupItems.
    /// </summary>
    private const string SELECT_ACTIVITY = "Select Activity";
    private const string SELECT_CATEGORY = "Select Category";
    private const string SELECT_CURRENCY = "Select Currency";
    private const string SELECT_CUSTOMER = "Select Customer";
    private const string SELECT_EMPLOYEE = "Select Employee";
    private const string SELECT_INVENTORY_ITEM = "Select Inventory Item";
    private const string SELECT_JOB = "Select Job";
    private const string SELECT_PURCHASE_BILL = "Select Purchase Bill";
    private const string SELECT_PURCHASE_ORDER = "Select Purchase Order";
    private const string SELECT_SALE_INVOICE = "Select Sale Invoice";
    private const string SELECT_SALE_ORDER = "Select Sale Order";
    private const string SELECT_SUPPLIER = "Select Supplier";
    private const string SELECT_TAXCODE = "Select Tax Code";

    #endregion Browse Modes

    #region Primary Query Result Types

    // Stay in sync with PrimaryQueryResultTypes
    private readonly string[] PRIMARY_QUERY_RESULT_TYPES;

    /// <summary>
    /// The list setting offers the Description texts, and LoadBrowseOptions converts the chosen
    /// text back with EnumUtil.GetValue, so the description, not the member name, is what the
    /// setting holds.
    /// </summary>
    private enum PrimaryQueryResultTypes
    {
      // Description attribute used for value
      [Description("First Item")]
      FirstItem,

      [Description("All Items")]
      AllItems,
    }

    #endregion Primary Query Result Types

    #region Primary Query Fallback Actions

    // Stay in sync with PrimaryQueryFallbackActions
    private readonly string[] PRIMARY_QUERY_FALLBACK_ACTIONS;

    /// <summary>
    /// Consulted only when the primary query is empty or returns no items, including after the
    /// uncached retry.
    /// </summary>
    private enum PrimaryQueryFallbackActions
    {
      // Description attribute used for value
      [Description("Ignore")]
      Ignore,

      [Description("Show Available Items")]
      ShowAvailableItems,

      [Description("Show Search Form")]
      ShowSearchForm
    }

    #endregion Primary Query Fallback Actions

    #region Existing Value Action

    // Stay in sync with EXISTING_VALUE_ACTIONS
    private readonly string[] EXISTING_VALUE_ACTIONS;

    /// <summary>
    /// Consulted only when the first entry of display_values is non-empty when the browse starts.
    /// </summary>
    private enum ExistingValueActions
    {
      // Description attribute used for value
      [Description("Keep Existing")]
      KeepExisting,

      [Description("Replace Existing")]
      ReplaceExisting,

      [Description("Show Available Items")]
      ShowAvailableItems,

      [Description("Show Search Form")]
      ShowSearchForm
    }

    #endregion Existing Value Action

    // Hardcoded list of lookup types supported via this class
    private enum LookupTypes
    {
      /// <summary>
      /// Customer and Employee share one search form class but still reach different API calls in
      /// LookupItems.
      /// </summary>
      Activity,
      Account,
      Category,
      Currency,
      Customer,
      InventoryItem,
      Job,
      PurchaseBill,
      PurchaseOrder,
      SaleInvoice,
      SaleOrder,

      Employee,
      Supplier,
      TaxCode
    }

    /// <summary>
    /// Used only to get or create the ApiClient at the start of each field action.
    /// </summary>
    private readonly Connector _connector;

    public DefaultKfiBrowseProvider(Connector connector)
    {
      _connector = connector;

      // Enum.GetValues orders members by their implicit values, which here follow declaration
      // order, so the list items appear in the order the enum members are written.
      PRIMARY_QUERY_RESULT_TYPES = ((PrimaryQueryResultTypes[])Enum.GetValues(typeof(PrimaryQueryResultTypes))).Select(i => i.GetDescription()).ToArray();
      PRIMARY_QUERY_FALLBACK_ACTIONS = ((PrimaryQueryFallbackActions[])Enum.GetValues(typeof(PrimaryQueryFallbackActions))).Select(i => i.GetDescription()).ToArray();
      EXISTING_VALUE_ACTIONS = ((ExistingValueActions[])Enum.GetValues(typeof(ExistingValueActions))).Select(i => i.GetDescription()).ToArray();
    }

    #region Action Implementations

    /// <summary>
    /// Declares every field setting with its defaults: Select Account, First Item, Ignore, Keep
    /// Existing, "{Name}" for display and "{UID}" for output. It always returns true.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
    {
      kfi_field_settings.AddListSetting(BROWSE_MODE, "Browse Mode", "Select the browse mode to use when F3 is pressed on this field",
                                        PriraTor.Connectors.Sdk.Client.ConnectorEditModes.allow_edit, SELECT_ACCOUNT, BROWSE_MODES);

      // Placeholders in this text are resolved by context.ReplacePlaceholders in
      // LoadBrowseOptions, once per call, before the text becomes the query filter.
      kfi_field_settings.AddTextSetting(PRIMARY_QUERY, "Primary Query", "Specify an ODATA filter string to be used to find an object of the specified lookup type. The following query can be used to lookup a supplier by ABN where Field1 contains the ABN number: \"BuyingDetails/ABN eq '<<F1>>'\".");

      kfi_field_settings.AddListSetting(PRIMARY_QUERY_RESULT_TYPE, "Query Result Type", "Select return type for search results", ConnectorEditModes.allow_edit,
                                        PrimaryQueryResultTypes.FirstItem.GetDescription(), PRIMARY_QUERY_RESULT_TYPES);

      kfi_field_settings.AddListSetting(PRIMARY_QUERY_FALLBACK_ACTION, "Query Fallback Action", "Select fallback action to use when primary query returns no results", ConnectorEditModes.allow_edit,
                                        PrimaryQueryFallbackActions.Ignore.GetDescription(), PRIMARY_QUERY_FALLBACK_ACTIONS);

      kfi_field_settings.AddListSetting(EXISTING_VALUE_ACTION, "Existing Value Action", "Select action to use when field already has a value", ConnectorEditModes.allow_edit,
                                        ExistingValueActions.KeepExisting.GetDescription(), EXISTING_VALUE_ACTIONS);

      kfi_field_settings.AddCheckBoxSetting(DISPLAY_AS_LIST, "Display As List", "Check this option to display search results in a drop down list, or leave unchecked to display in search form (default)");

      // Any "&$orderby=" part of this text is split off by AppendFilterToQueryBuilder and used as
      // ordering instead of filter.
      kfi_field_settings.AddTextSetting(ADDITIONAL_SEARCH_FILTER, "Additional Search Filter", "Specify an additional filter to apply on top of the search form. The filter must be expressed in ODATA format (For example, \"startswith(DisplayID,'2-')\")");

      kfi_field_settings.AddTextSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", "Specify the format to use for the display value returned from the selected item (ie. \"AccNo:{Number}\")", defaultValue: "{Name}");

      kfi_field_settings.AddTextSetting(HIDDEN_VALUE_FORMAT, "Output Value Format", "Specify the format to use for the output value returned from the selected item (ie. \"{UID}\")", defaultValue: "{UID}");

      kfi_field_settings.AddCheckBoxSetting(USE_CACHING, "Use Caching", "Check this to cache data from the server to limit the number of API transactions", "true", "false", true);

      kfi_field_settings.AddTextSetting(SEARCH_FORM_POSITION, "Search Form Position", "");
      // Hidden from the user; the search form receives this setting object through
      // BrowseOptions.SearchFormPosition.
      kfi_field_settings[SEARCH_FORM_POSITION].Visible = false;

      return true;
    }

    public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
    {
      // Reports hidden data only when an output format is set, matching
      // PerformFieldBrowseOrLookup, which writes hidden_values only in that case.
      returns_hidden_data = !string.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);
      return ActionResult.Success;
    }

    public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
    {
      // The same checkbox also decides, in ExecutePrimaryQuery and ShowAvailableItems, whether
      // several results go straight back or through the search form.
      field_type = kfi_field_settings[DISPLAY_AS_LIST].Checked ? KfiFieldTypes.ListBox : KfiFieldTypes.ArrowButton;
      return ActionResult.Success;
    }

    /// <summary>
    /// display_values carries the field's current value in as its first entry and receives the
    /// results out. The body matches ShowBrowseDialog apart from the logged method name.
    /// </summary>
    public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
      try
      {
        // Without a client there is nothing to query, so Error is returned before the settings are
        // read.
        if (!_connector.GetOrCreateClient(context, connection_settings, out ApiClient connection))
        {
          return ActionResult.Error;
        }
        BrowseOptions browse_options = LoadBrowseOptions(context, kfi_field_settings);
        return PerformFieldBrowseOrLookup(context, connection, browse_options, display_values, hidden_values);
      }
      catch (Exception ex)
      {
        // Any exception, including an unknown browse mode thrown while loading options, is logged,
        // shown to the user and turned into Error.
        context.Logger.LogWarning(ex, ex.ToString());
        context.LogUserErrorMessage($"GetFieldValues Ex: {ex.Message}");
        return ActionResult.Error;
      }
    }

    /// <summary>
    /// Same flow as GetFieldValues, so whether the field is filled automatically or through a
    /// dialog depends on the settings and the field's current value, not on which entry point is
    /// used.
    /// </summary>
    public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
    {
      try
      {
        if (!_connector.GetOrCreateClient(context, connection_settings, out ApiClient connection))
        {
          return ActionResult.Error;
        }
        BrowseOptions browse_options = LoadBrowseOptions(context, kfi_field_settings);
        return PerformFieldBrowseOrLookup(context, connection, browse_options, display_values, hidden_values);
      }
      catch (Exception ex)
      {
        context.Logger.LogWarning(ex, ex.ToString());
        context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");
        return ActionResult.Error;
      }
    }

    /// <summary>
    /// LookupTypeFromBrowseMode throws for an unrecognised mode, and the caller's catch turns that
    /// into Error. Both filter strings have placeholders resolved here, so the search form's
    /// delegate reuses the already-resolved additional filter on every search.
    /// </summary>
    private static BrowseOptions LoadBrowseOptions(IContext context, ISettings kfi_field_settings)
    {
      // Load settings for browse action into a BrowseOptions struct
      BrowseOptions browse_options = new BrowseOptions
      {
        LookupType = LookupTypeFromBrowseMode(kfi_field_settings[BROWSE_MODE].Value),
        PrimaryQuery = context.ReplacePlaceholders(kfi_field_settings[PRIMARY_QUERY].Value),
        ResultType = EnumUtil.GetValue<PrimaryQueryResultTypes>(kfi_field_settings[PRIMARY_QUERY_RESULT_TYPE].Value),
        FallbackAction = EnumUtil.GetValue<PrimaryQueryFallbackActions>(kfi_field_settings[PRIMARY_QUERY_FALLBACK_ACTION].Value),
        ExistingValueAction = EnumUtil.GetValue<ExistingValueActions>(kfi_field_settings[EXISTING_VALUE_ACTION].Value),
        AdditionSearchFilter = context.ReplacePlaceholders(kfi_field_settings[ADDITIONAL_SEARCH_FILTER].Value),
        DisplayValueFormat = kfi_field_settings[DISPLAY_VALUE_FORMAT].Value,
        HiddenValueFormat = kfi_field_settings[HIDDEN_VALUE_FORMAT].Value,
        DisplayAsList = kfi_field_settings[DISPLAY_AS_LIST].Checked,
        UseCache = kfi_field_settings[USE_CACHING].Checked,
        SearchFormPosition = kfi_field_settings[SEARCH_FORM_POSITION],
      };
      return browse_options;
    }

    #endregion Action Implementations

    /// <summary>
    /// Passed by value to each helper; SearchFormPosition is a reference, so every copy points at
    /// the same setting object.
    /// </summary>
    private struct BrowseOptions
    {
      public LookupTypes LookupType { get; set; }
      public string PrimaryQuery { get; set; }
      public PrimaryQueryResultTypes ResultType { get; set; }
      public PrimaryQueryFallbackActions FallbackAction { get; set; }
      public ExistingValueActions ExistingValueAction { get; set; }
      public string AdditionSearchFilter { get; set; }
      public bool DisplayAsList { get; set; }
      public string DisplayValueFormat { get; set; }
      public string HiddenValueFormat { get; set; }
      public bool UseCache { get; set; }
      public ISetting SearchFormPosition { get; set; }
    }

    /// <summary>
    /// <para>
    /// Performs a field "browse", where a single display and hidden value is returned in "out" parameters "display_values" and "hidden_values" respectively; or
    /// </para>
    /// <para>
    /// Performs a field "lookup", where the field has a value and one or more items are returned.
    /// </para>
    /// </summary>
    private static ActionResult PerformFieldBrowseOrLookup(IContext context, ApiClient connection, BrowseOptions browse_options, List<string> display_values, List<string> hidden_values)
    {
      // Attempt to get lookup object(s) matching primary query
      IEnumerable<object> query_results = null;

      // Cancel survives only if ExistingValueAction matches none of the cases; then the lists are
      // left untouched.
      ActionResult result = ActionResult.Cancel;
      // Only the first display entry decides whether the field counts as filled; null and empty
      // both count as empty.
      if (!string.IsNullOrEmpty(display_values.FirstOrDefault()))
      {
        #region Field already has a value, perform an "operation" based on preference

        // Figure out what to do here
        switch (browse_options.ExistingValueAction)
        {
          // Returning before the formatting step leaves both lists exactly as they came in.
          case ExistingValueActions.KeepExisting:
            // Keep value already there, so nothing more to do!
            return ActionResult.Success;

          case ExistingValueActions.ReplaceExisting:
            result = ExecutePrimaryQuery(context, connection, browse_options, out query_results);
            break;

          case ExistingValueActions.ShowAvailableItems:
            result = ShowAvailableItems(context, connection, browse_options, out query_results);
            break;

          case ExistingValueActions.ShowSearchForm:
            // Passing null as the initial results opens the form without seeding it from an
            // earlier query.
            result = ShowSearchForm(context, connection, browse_options, null, out query_results);
            break;
        }

        #endregion Field already has a value, perform an "operation" based on preference
      }
      else
      {
        // Field is empty, process primary query string, and output the result
        result = ExecutePrimaryQuery(context, connection, browse_options, out query_results);
      }

      // On Cancel or Error the lists are not touched, so a dismissed dialog or a failed query
      // keeps the field's existing value.
      if (result == ActionResult.Success)
      {
        // "Browse" is supported, resolve item(s) to a output format string and combine into result string
        List<Tuple<string, string>> formatted_query_results = query_results?.Select(i => new Tuple<string, string>(
            // Format display value and hidden value
            ReplaceValueFormatPlaceholders(context, browse_options.DisplayValueFormat, i),
            ReplaceValueFormatPlaceholders(context, browse_options.HiddenValueFormat, i)
        )).OrderBy(formatted_value => formatted_value.Item1).ToList() ?? new List<Tuple<string, string>>();

        display_values.Clear();
        display_values.AddRange(formatted_query_results.Select(i => i.Item1));
        // With no output format the incoming hidden_values stay as they were, consistent with
        // FieldReturnsHiddenData reporting no hidden data.
        if (!string.IsNullOrEmpty(browse_options.HiddenValueFormat))
        {
          hidden_values.Clear();
          hidden_values.AddRange(formatted_query_results.Select(i => i.Item2));
        }
      }
      return result;
    }

    /// <summary>
    /// Executes the browse options primary query, populating out parameter "selected_items" if the primary query returns a result, or falling back to another action if otherwise.
    /// </summary>
    /// <returns>
    /// ActionResult.Success if a result was populated, ActionResult.Cancel if action was cancelled, or ActionResult.Error if an error occurred
    /// </returns>
    private static ActionResult ExecutePrimaryQuery(IContext context, ApiClient connection, BrowseOptions browse_options, out IEnumerable<object> selected_items)
    {
      // Assigned first so that every exit, including the catch block, leaves the out parameter
      // set.
      selected_items = null;
      try
      {
        // Query service
        IEnumerable<object> query_results = null;

        // An empty primary query skips the lookup entirely, leaves the results null, and so goes
        // straight to the fallback action.
        if (!string.IsNullOrEmpty(browse_options.PrimaryQuery))
        {
          // Construct Filter
          ODataQueryBuilder query_builder = new ODataQueryBuilder();
          // The primary query is written as the raw filter text, without the grouping that
          // AppendFilterToQueryBuilder adds.
          query_builder.Filter.Write(browse_options.PrimaryQuery);

          bool fetch_all_pages = false;
          // Paging through all pages is only requested for All Items when the built query text has
          // no "$top=". For example, All Items with "Name eq 'A'" fetches every page, while First
          // Item never does.
          if (browse_options.ResultType == PrimaryQueryResultTypes.AllItems && query_builder.ToString().IndexOf("$top=", StringComparison.InvariantCulture) == -1)
          {
            // All items wanted and no $top given, so fetch every page
            fetch_all_pages = true;
          }

          context.Logger.LogInformation("Executing primary query");
          // The first attempt may be answered from cache. Any empty or null answer triggers
          // exactly one more call with force_refresh set, whether or not caching is enabled.
          query_results = LookupItems(context, connection, browse_options, query_builder.Text, force_refresh: false, fetch_all_pages: fetch_all_pages);

          if (query_results == null || !query_results.Any())
          {
            // None found in cache, re-run query again ignoring cache
            query_results = LookupItems(context, connection, browse_options, query_builder.Text, force_refresh: true, fetch_all_pages: fetch_all_pages);
          }
        }

        if (query_results != null && query_results.Any())
        {
          // Found one or more results, figure out what to return
          switch (browse_options.ResultType)
          {
            case PrimaryQueryResultTypes.FirstItem:
              context.Logger.LogInformation("Returning first item");
              // "First" is the first item in the order the client returned them; no sorting
              // happens before Take(1).
              selected_items = query_results.Take(1);
              return ActionResult.Success;

            // An unrecognised result type is handled like All Items.
            case PrimaryQueryResultTypes.AllItems:
            default:
              context.Logger.LogInformation("Returning all items");
              // Count() enumerates the results. With search-form mode, 3 results open the form
              // seeded with them, while exactly 1 result is returned directly without showing the
              // form.
              if (!browse_options.DisplayAsList && query_results.Count() > 1)
              {
                // Browse mode set as 'search form', and more than one result was returned; show search form allowing user to choose
                return ShowSearchForm(context, connection, browse_options, query_results, out selected_items);
              }
              selected_items = query_results;
              return ActionResult.Success;
          }
        }
        else
        {
          // Reached when the query was empty or both lookups came back empty.
          switch (browse_options.FallbackAction)
          {
            case PrimaryQueryFallbackActions.ShowAvailableItems:
              return ShowAvailableItems(context, connection, browse_options, out selected_items);

            case PrimaryQueryFallbackActions.ShowSearchForm:
              return ShowSearchForm(context, connection, browse_options, null, out selected_items);

            // Success with null results makes PerformFieldBrowseOrLookup clear the lists rather
            // than keep the old value.
            case PrimaryQueryFallbackActions.Ignore:
            default:
              context.Logger.LogInformation("No items to return");
              // Field should be left unpopulated
              return ActionResult.Success;
          }
        }
      }
      catch (Exception ex)
      {
        context.Logger.LogWarning(ex, ex.ToString());
        context.LogUserErrorMessage($"ExecutePrimaryQuery Ex: {ex.Message}");
        return ActionResult.Error;
      }
    }

    /// <summary>
    /// Shows available search results based on browse options, populating out parameter "selected_items" if the user made a selection
    /// </summary>
    /// <returns>
    /// ActionResult.Success if a result was populated, ActionResult.Cancel if action was cancelled, or ActionResult.Error if an error occurred
    /// </returns>
    private static ActionResult ShowAvailableItems(IContext context, ApiClient connection, BrowseOptions browse_options, out IEnumerable<object> selected_items)
    {
      // Assigned first so that the catch path also leaves the out parameter set.
      selected_items = null;
      try
      {
        // Construct a query form available items
        ODataQueryBuilder query_builder = new ODataQueryBuilder();

        // The builder starts empty, so the query holds only the additional filter (grouped) and
        // any ordering split from it; with no additional filter it has no filter at all.
        AppendFilterToQueryBuilder(context, query_builder, browse_options.AdditionSearchFilter);

        context.Logger.LogInformation("Searching for available items");
        // Unlike the primary query, this is run once, with the cache allowed, without the
        // force_refresh retry, and with fetch_all_pages false.
        IEnumerable<object> query_results = LookupItems(context, connection, browse_options, query_builder.Text, force_refresh: false, fetch_all_pages: false);

        // In list mode every result goes back, even zero or one. The caller sorts them by display
        // text.
        if (browse_options.DisplayAsList)
        {
          context.Logger.LogInformation("Returning results as list");
          // Browse mode set to 'list', so just return all items
          selected_items = query_results;
          return ActionResult.Success;
        }

        // Browse mode set to 'search form', so show search form allowing user to choose
        return ShowSearchForm(context, connection, browse_options, query_results, out selected_items);
      }
      catch (Exception ex)
      {
        context.Logger.LogWarning(ex, ex.ToString());
        context.LogUserErrorMessage($"ShowAvailableItems Ex: {ex.Message}");
        return ActionResult.Error;
      }
    }

    /// <summary>
    /// Shows browse search form, using optional initial search results, function populates out parameter "selected_items" if the user made a selection
    /// </summary>
    /// <returns>
    /// ActionResult.Success if a result was populated, ActionResult.Cancel if action was cancelled, or ActionResult.Error if an error occurred
    /// </returns>
    private static ActionResult ShowSearchForm(IContext context, ApiClient connection, BrowseOptions browse_options, IEnumerable<object> initial_search_results, out IEnumerable<object> selected_items)
    {
      // Assigned first because the switch's default throws before any other assignment.
      selected_items = null;
      try
      {
        // Create the appropriate form
        BaseSearch_Form autoQuery_form;
        string heading;
        // Picks the form class and heading from the lookup type; Customer and Employee share
        // ContactSearch_Form, and LookupItems still calls the right API because the delegate
        // carries browse_options.
        switch (browse_options.LookupType)
        {
          case LookupTypes.Activity:
            autoQuery_form = new ActivitySearch_Form();
            heading = "Search for Activity";
            break;

          case LookupTypes.Account:
            autoQuery_form = new AccountSearch_Form();
            heading = "Search for Account";
            break;

          case LookupTypes.Category:
            autoQuery_form = new CategorySearch_Form();
            heading = "Search for Category";
            break;

          case LookupTypes.Currency:
            autoQuery_form = new CurrencySearch_Form();
            heading = "Search for Currency";
            break;

          case LookupTypes.Customer:
            autoQuery_form = new ContactSearch_Form();
            heading = "Search for Customer";
            break;

          case LookupTypes.Employee:
            autoQuery_form = new ContactSearch_Form();
            heading = "Search for Employee";
            break;

          case LookupTypes.InventoryItem:
            autoQuery_form = new ItemSearch_Form();
            heading = "Search for Inventory Item";
            break;

          case LookupTypes.Job:
            autoQuery_form = new JobSearch_Form();
            heading = "Search for Job";
            break;

          case LookupTypes.PurchaseBill:
            autoQuery_form = new PurchaseBillSearch_Form();
            heading = "Search for Purchase Bill";
            break;

          case LookupTypes.PurchaseOrder:
            autoQuery_form = new PurchaseOrderSearch_Form();
            heading = "Search for Purchase Order";
            break;

          case LookupTypes.SaleInvoice:
            autoQuery_form = new SaleInvoiceSearch_Form();
            heading = "Search for Sale Invoice";
            break;

          case LookupTypes.SaleOrder:
            autoQuery_form = new SaleOrderSearch_Form();
            heading = "Search for Sale Order";
            break;

          case LookupTypes.Supplier:
            autoQuery_form = new SupplierSearch_Form();
            heading = "Search for Supplier";
            break;

          case LookupTypes.TaxCode:
            autoQuery_form = new TaxCodeSearch_Form();
            heading = "Search for Tax Code";
            break;

          default:
            // Caught below and turned into Error, so an unsupported lookup type shows a message
            // instead of a form.
            throw new ArgumentException($"Invalid lookup type '{browse_options.LookupType}'");
        }

        // Disposes the form once the dialog closes, on every return path.
        using (autoQuery_form)
        {
          // The form supplies its own query builder and force_refresh flag on each search; paging
          // through all pages is always off for these searches.
          BaseSearch_Form.SearchDelegate search = (ODataQueryBuilder query_builder, bool force_refresh) =>
          {
            // The additional filter is ANDed into every search the form runs, so the user cannot
            // widen results beyond it. As in ShowAvailableItems, any "&$orderby=" text is split
            // off and passed as ordering.
            AppendFilterToQueryBuilder(context, query_builder, browse_options.AdditionSearchFilter);

            return LookupItems(context, connection, browse_options, query_builder.Text, force_refresh, false);
          };

          // Passed to the form separately; browse_options.UseCache is what LookupItems hands to
          // the client on each search.
          bool use_cache = browse_options.UseCache;

          context.Logger.LogInformation("Showing " + autoQuery_form.GetType().Name);
          // Only DialogResult.OK counts as a selection; any other outcome returns Cancel, which
          // leaves the field unchanged.
          if (autoQuery_form.ShowDialog(context, browse_options.SearchFormPosition, context.OwnerWindowHandle, heading, search, use_cache, connection.ServerAllowsToLowerMethod, initial_search_results, out object result) == DialogResult.OK)
          {
            // The single chosen object is wrapped in a one-element sequence, matching the shape of
            // the query results the caller formats.
            selected_items = new[] { result };
            return ActionResult.Success;
          }
          return ActionResult.Cancel;
        }
      }
      catch (Exception ex)
      {
        context.Logger.LogWarning(ex, ex.ToString());
        context.LogUserErrorMessage($"ShowSearchForm Ex: {ex.Message}");
        return ActionResult.Error;
      }
    }

    /// <summary>
    /// Splits off ordering, then ANDs the rest as a group. For
    /// "startswith(DisplayID,'2-')&amp;$orderby=Name", OrderBy receives "Name", and the filter
    /// gains "startswith(DisplayID,'2-')" in a group, preceded by And if the builder already had
    /// filter text.
    /// </summary>
    private static void AppendFilterToQueryBuilder(IContext context, ODataQueryBuilder query_builder, string search_filter)
    {
      // The marker match ignores case, and a null filter yields -1 so nothing is split.
      int orderby_index = search_filter?.IndexOf("&$orderby=", StringComparison.CurrentCultureIgnoreCase) ?? -1;
      if (orderby_index > -1)
      {
        // Everything after the marker, including any later "&" parts, is passed to OrderBy as one
        // string.
        query_builder.OrderBy(search_filter.Substring(orderby_index + "&$orderby=".Length));
        search_filter = search_filter.Substring(0, orderby_index);
      }
      // A filter made only of "&$orderby=..." is empty after the split, so only ordering is added.
      if (!string.IsNullOrEmpty(search_filter))
      {
        context.Logger.LogInformation($"Appending search filter: " + search_filter);
        // Put into parenthesis and 'And' with current filter
        if (!string.IsNullOrEmpty(query_builder.Filter.Text))
        {
          // The And is written only when a filter already exists; otherwise the query would start
          // with a dangling operator.
          query_builder.Filter.WriteLogicalOperator(LogicalOperators.And);
        }
        query_builder.Filter.WriteStartGroup();
        query_builder.Filter.Write(search_filter);
        query_builder.Filter.WriteEndGroup();
      }
    }

    /// <summary>
    /// Maps the lookup type to one ApiClient call, forwarding the filter text together with the
    /// caching, refresh and paging flags unchanged. An unknown type throws ArgumentException.
    /// </summary>
    private static IEnumerable<object> LookupItems(IContext context, ApiClient connection, BrowseOptions browse_options, string odata_filter, bool force_refresh, bool fetch_all_pages)
    {
      context.Logger.LogInformation("Executing query: " + odata_filter);

      IEnumerable<object> query_results;
      switch (browse_options.LookupType)
      {
        case LookupTypes.Activity:
          query_results = connection.GetActivities(odata_filter, browse_options.UseCache, force_refresh, fetch_all_pages);
          break;

        case LookupTypes.Account:
          query_results = connection.GetAccounts(odata_filter, browse_options.UseCache, force_refresh, fetch_all_pages);
          break;

        case LookupTypes.Category:
          query_results = connection.GetCategories(odata_filter, browse_options.UseCache, force_refresh, fetch_all_pages);
          break;

        case LookupTypes.Currency:
          query_results = connection.GetCurrencies(odata_filter, browse_options.UseCache, force_refresh, fetch_all_pages);
          break;

        case LookupTypes.Customer:
          query_results = connection.GetCustomers(odata_filter, browse_options.UseCache, force_refresh, fetch_all_pages);
          break;

        case LookupTypes.Employee:
          query_results = connection.GetEmployees(odata_filter, browse_options.UseCache, force_refresh, fetch_all_pages);
          break;

        case LookupTypes.InventoryItem:
          query_results = connection.GetItems(odata_filter, browse_options.UseCache, force_refresh, fetch_all_pages);
          break;

        case LookupTypes.Job:
          query_results = connection.GetJobs(odata_filter, browse_options.UseCache, force_refresh, fetch_all_pages);
          break;

        case LookupTypes.PurchaseBill:
          query_results = connection.GetPurchaseBills(odata_filter, browse_options.UseCache, force_refresh, fetch_all_pages);
          break;

        case LookupTypes.PurchaseOrder:
          query_results = connection.GetPurchaseOrders(odata_filter, browse_options.UseCache, force_refresh, fetch_all_pages);
          break;

        case LookupTypes.SaleInvoice:
          query_results = connection.GetSaleInvoices(odata_filter, browse_options.UseCache, force_refresh, fetch_all_pages);
          break;

        case LookupTypes.SaleOrder:
          query_results = connection.GetSaleOrders(odata_filter, browse_options.UseCache, force_refresh, fetch_all_pages);
          break;

        case LookupTypes.Supplier:
          query_results = connection.GetSuppliers(odata_filter, browse_options.UseCache, force_refresh, fetch_all_pages);
          break;

        case LookupTypes.TaxCode:
          query_results = connection.GetTaxCodes(odata_filter, browse_options.UseCache, force_refresh, fetch_all_pages);
          break;

        default:
          throw new ArgumentException($"Invalid lookup type '{browse_options.LookupType}'");
      }

      // Count() enumerates the results once just for this log line; null is logged as 0 and
      // returned as null.
      context.Logger.LogInformation($"Search returned {(query_results != null ? query_results.Count() : 0)} result(s)");
      return query_results;
    }

    /// <summary>
    /// The match is exact and case-sensitive, so "select account" or a null mode falls through to
    /// the ArgumentException.
    /// </summary>
    private static LookupTypes LookupTypeFromBrowseMode(string browse_mode)
    {
      switch (browse_mode)
      {
        case SELECT_ACTIVITY: return LookupTypes.Activity;
        case SELECT_ACCOUNT: return LookupTypes.Account;
        case SELECT_CATEGORY: return LookupTypes.Category;
        case SELECT_CURRENCY: return LookupTypes.Currency;
        case SELECT_CUSTOMER: return LookupTypes.Customer;
        case SELECT_EMPLOYEE: return LookupTypes.Employee;
        case SELECT_INVENTORY_ITEM: return LookupTypes.InventoryItem;
        case SELECT_JOB: return LookupTypes.Job;
        case SELECT_PURCHASE_BILL: return LookupTypes.PurchaseBill;
        case SELECT_PURCHASE_ORDER: return LookupTypes.PurchaseOrder;
        case SELECT_SALE_INVOICE: return LookupTypes.SaleInvoice;
        case SELECT_SALE_ORDER: return LookupTypes.SaleOrder;
        case SELECT_SUPPLIER: return LookupTypes.Supplier;
        case SELECT_TAXCODE: return LookupTypes.TaxCode;
      }
      throw new ArgumentException($"Invalid browse mode '{browse_mode}'");
    }

    /// <summary>
    /// Each "{Name}" is replaced by that property's value from the object. For example,
    /// "AccNo:{Number}" with Number 1-1100 gives "AccNo:1-1100". Empty braces "{}" do not match the
    /// pattern and stay literal, and a null format yields an empty string.
    /// </summary>
    private static string ReplaceValueFormatPlaceholders(IContext context, string value_format, object query_object)
    {
      // Find {FIELD} placeholders and replace with object properties
      MatchEvaluator evaluator = (match) => GetObjectPropertyValueString(context, query_object, match.Groups[1].Value);
      // Group 1 is the text between the braces, which may contain "/" as in "{BuyingDetails/ABN}";
      // IgnoreCase has no effect because the pattern has no letters.
      return Regex.Replace(value_format ?? string.Empty, @"\{([^\}]+)\}", evaluator, RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// Reads the named value through InstancePropertyReader, passing "/" as its separator
    /// characters. A read failure is logged and treated as a missing value, so one bad placeholder
    /// does not stop the rest of the format.
    /// </summary>
    private static string GetObjectPropertyValueString(IContext context, object input_object, string property_name)
    {
      object value = null;
      try
      {
        value = new InstancePropertyReader(property_name, new char[] { '/' }, false).ReadValue(input_object);
      }
      catch (Exception ex)
      {
        context.Logger.LogWarning(ex, ex.ToString());
      }
      // A missing value gives null, which becomes the replacement text. Otherwise ToString() is
      // used, so numbers and dates follow the current culture.
      return (value == null) ? null : value.ToString();
    }
  }
}
