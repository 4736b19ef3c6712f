/*
 * Defines the settings for a browse field in a Xero connector, then fills the field's display and
 * hidden values by querying the Xero object type that the browse mode selects. SettingDefinitions
 * registers the settings, plus a handler that lets the user pick property placeholders for the two
 * value formats. ShowBrowseDialog and GetFieldValues each create an API client, turn the field
 * settings into a LookupSettings through ParseLookupParameters, and hand it to
 * PerformFieldBrowseOrLookup. That method uses the existing value, the primary query, the result
 * type, the fallback action and the list flag to choose what to return: the query results, all
 * items, or the item the user picks in a search form. Each chosen object becomes text by
 * substituting its property values into the configured formats.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
// The desktop SDK's types, where the service SDK's namespace is imported too.
using ActionResult = PriraTor.Connectors.Sdk.Client.ActionResult;
using IContext = PriraTor.Connectors.Sdk.Client.IContext;
using ISetting = PriraTor.Connectors.Sdk.Client.ISetting;
using ISettings = PriraTor.Connectors.Sdk.Client.ISettings;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Xero.Forms;
using PriraTor.Connectors.Xero.Library;

using Xero.NetStandard.OAuth2.Client;
using Xero.NetStandard.OAuth2.Model.Accounting;
using Xero.NetStandard.OAuth2.Token;

#endregion

namespace PriraTor.Connectors.Xero.Client.Actions
{
    /// <summary>
    /// Implements IKfiBrowse for one connector. Its only state is the connector and a fixed list of
    /// browse modes, so each call rebuilds its lookup settings from the field settings it is given.
    /// </summary>
    internal class DefaultKfiBrowseProvider : IKfiBrowse
    {

        #region Class Constants

        /// <summary>
        /// Setting ids. The same constants name each setting in SettingDefinitions and read it back
        /// in the other methods, so an id is changed in one place only.
        /// </summary>
        private const String BROWSE_MODE = "BrowseMode";
        private const String PRIMARY_QUERY = "PrimaryQuery";
        private const String PRIMARY_QUERY_RESULT_TYPE = "PrimaryQueryResultType";
        private const String PRIMARY_QUERY_FALLBACK_ACTION = "PrimaryQueryFallbackAction";
        private const String EXISTING_VALUE_ACTION = "ExistingValueAction";
        private const String DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
        private const String HIDDEN_VALUE_FORMAT = "HiddenValueFormat";
        private const String DISPLAY_AS_LIST = "DisplayAsList";
        private const String USE_CACHING = "UseCaching";
        private const String SEARCH_FORM_POSITION = "SearchFormPosition";
        private const String CONTACT_FORM_POSITION = "ContactFormPosition";

        // Browse Modes
        private const String SELECT_ACCOUNT = "Select Account";
        private const String SELECT_CONTACT = "Select Contact";
        private const String SELECT_CURRENCY = "Select Currency";
        private const String SELECT_INVENTORY_ITEM = "Select Inventory Item";
        private const String SELECT_INVOICE = "Select Invoice";
        private const String SELECT_PURCHASE_ORDER = "Select Purchase Order";
        private const String SELECT_TAX_RATE = "Select Tax Rate";
        private const String SELECT_TRACKING_CATEGORY = "Select Tracking Category";
        private const String SELECT_TRACKING_CATEGORY_OPTION = "Select Tracking Category Options";

        #endregion

        #region Enums

        /// <summary>
        /// Stored as their Description texts, which the list setting offers and EnumUtil.GetValue
        /// turns back into members. If the field has a value, KeepExisting returns at once and
        /// ShowAvailableItems skips the primary query. ReplaceExisting runs the query as if the
        /// field were empty.
        /// </summary>
        private enum ExistingValueActions
        {
            [Description("Keep Existing")] KeepExisting,
            [Description("Replace Existing")] ReplaceExisting,
            [Description("Show Available Items")] ShowAvailableItems
        }

        /// <summary>
        /// Applies only when the primary query returns nothing. Ignore clears the display values
        /// and returns, while ShowAvailableItems goes on to search all items.
        /// </summary>
        private enum PrimaryQueryFallbackActions
        {
            [Description("Ignore")] Ignore,
            [Description("Show Available Items")] ShowAvailableItems
        }

        /// <summary>
        /// FirstItem asks the search for at most 1 result and keeps only the first. AllItems passes
        /// 0, the value the search for all items also passes, and keeps every result.
        /// </summary>
        private enum PrimaryQueryResultTypes
        {
            [Description("First Item")] FirstItem,
            [Description("All Items")] AllItems
        }

        #endregion

        #region Local Classes

        /// <summary>
        /// Holds everything one browse or lookup needs. ParseLookupParameters builds it per call
        /// and PerformFieldBrowseOrLookup reads it. The search form takes its search method,
        /// columns, add-item method and position setting from here.
        /// </summary>
        private class LookupSettings
        {
            public string Title { get; set; }
            public string PrimaryQuery { get; set; }
            public Search_Form.SearchDelegate SearchMethod { get; set; }
            public SearchFormColumnCollection SearchColumns { get; set; }
            public SearchFormColumnCollection DisplayColumns { get; set; }
            public PrimaryQueryResultTypes ResultType { get; set; }
            public PrimaryQueryFallbackActions FallbackAction { get; set; }
            public ExistingValueActions ExistingValueAction { get; set; }
            public bool DisplayAsList { get; set; }
            public String DisplayValueFormat { get; set; }
            public String HiddenValueFormat { get; set; }
            public bool AllowAddItem { get; set; }
            public Search_Form.AddItemDelegate AddItemMethod { get; set; }
            public ISetting SearchFormPosition { get; set; }
            public ISetting ContactFormPosition { get; set; }
        }
        
        #endregion

        #region Class Fields

        /// <summary>
        /// Used only to create a Xero API client at the start of each browse or value request.
        /// </summary>
        private Connector _connector;
        /// <summary>
        /// Offered as the Browse Mode list. Each entry needs a case in both OnBrowseSetting and
        /// ParseLookupParameters, or no object type and no search method are set for that mode.
        /// </summary>
        private readonly String[] BROWSE_MODES = new String[]
        {
            SELECT_ACCOUNT,
            SELECT_CONTACT,
            SELECT_CURRENCY,
            SELECT_INVENTORY_ITEM,
            SELECT_INVOICE,
            SELECT_PURCHASE_ORDER,
            SELECT_TAX_RATE,
            SELECT_TRACKING_CATEGORY,
            SELECT_TRACKING_CATEGORY_OPTION
        };

        #endregion


        #region Constructors

        internal DefaultKfiBrowseProvider(Connector connector)
        {
            _connector = connector;
        }

        #endregion


        #region Public Methods
        #region IKfiBrowse Methods

        /// <summary>
        /// Declares the field's settings and subscribes OnBrowseSetting to browse events on them,
        /// then returns true. The three list settings default to FirstItem, Ignore and
        /// KeepExisting, so a field that already holds a value is left untouched unless these are
        /// changed.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // Maps each enum's members to their Description texts, which become the choices of the
            // three list settings below.
            var primary_query_result_types = Enum.GetValues(typeof(PrimaryQueryResultTypes))
                .Cast<PrimaryQueryResultTypes>()
                .Select(i => EnumUtil.GetDescription(i));

            var primary_query_fallback_actions = Enum.GetValues(typeof(PrimaryQueryFallbackActions))
                .Cast<PrimaryQueryFallbackActions>()
                .Select(i => EnumUtil.GetDescription(i));

            var existing_value_actions = Enum.GetValues(typeof(ExistingValueActions))
                .Cast<ExistingValueActions>()
                .Select(i => EnumUtil.GetDescription(i));

            // Lists the nine mode texts, with SELECT_ACCOUNT as the default.
            setting_definitions.AddListSetting(BROWSE_MODE, "Browse Mode",
                "Select the browse mode to use when F3 is pressed on this field",
                ConnectorEditModes.ReadWrite, SELECT_ACCOUNT, BROWSE_MODES);
            // The query text may hold placeholders. ParseLookupParameters passes it through
            // context.ReplacePlaceholders before it is used as the where clause.
            setting_definitions.AddTextSetting(PRIMARY_QUERY, "Primary Query",
                "Specify a LINQ Where clause to be used to find one or more objects of the specified lookup type. " +
                "The following query can be used to lookup a supplier by ABN where Field1 contains the ABN number: " +
                "\"TaxNumber != NULL and TaxNumber.Replace(\" \",\"\") = \"<<F1>>\"\".");
            setting_definitions.AddListSetting(PRIMARY_QUERY_RESULT_TYPE, "Query Result Type",
                $"Select return type for search results", ConnectorEditModes.ReadWrite,
                EnumUtil.GetDescription(PrimaryQueryResultTypes.FirstItem), primary_query_result_types);
            setting_definitions.AddListSetting(PRIMARY_QUERY_FALLBACK_ACTION, "Query Fallback Action",
                $"Select fallback action to use when primary query has no results", ConnectorEditModes.ReadWrite,
                EnumUtil.GetDescription(PrimaryQueryFallbackActions.Ignore), primary_query_fallback_actions);
            setting_definitions.AddListSetting(EXISTING_VALUE_ACTION, "Existing Value Action",
                $"Select action to use when field already has a value", ConnectorEditModes.ReadWrite,
                EnumUtil.GetDescription(ExistingValueActions.KeepExisting), existing_value_actions);
            // Unchecked by default, so results open in the search form unless the field is set to
            // show a list.
            setting_definitions.AddCheckBoxSetting(DISPLAY_AS_LIST, "Display As List",
                "Display search results in a drop down list, or leave unchecked to display in search form (default)",
                "true", "false", false);
            // The default "{Code}" shows the selected object's Code property. The hidden format
            // below defaults to empty, which means the field reports no hidden data.
            setting_definitions.AddTextSetting(DISPLAY_VALUE_FORMAT, "Display Value Format",
                "Specify the format to use for the display value returned from the selected item " +
                "(ie. \"AccountNo:{Code}\")", ConnectorTextBoxValidations.None, "{Code}");
            setting_definitions.AddTextSetting(HIDDEN_VALUE_FORMAT, "Output Value Format",
                "Specify the format to use for the output value returned from the selected item " +
                "(ie. \"{ContactID}\")", ConnectorTextBoxValidations.None, "");
            // Checked by default. Read as use_caching and bound into the search delegate by
            // WrapSearchDelegate.
            setting_definitions.AddCheckBoxSetting(USE_CACHING, "Use Caching",
                $"Check this to cache data from the server to limit the number of API transactions",
                truevalue: "true", falsevalue: "false", true);
            // Adds the setting that ParseLookupParameters reads back with
            // UnitDecimalPlaces.GetValue and passes to the item and invoice queries.
            UnitDecimalPlaces.AddSetting(setting_definitions);

            // Hidden settings used to position the forms
            setting_definitions.AddTextSetting(SEARCH_FORM_POSITION, "Search Form Position", "");
            // These hold no user input. ParseLookupParameters passes the two ISetting objects to
            // the search and contact forms as their position settings.
            setting_definitions[SEARCH_FORM_POSITION].Visible = false;
            setting_definitions.AddTextSetting(CONTACT_FORM_POSITION, "Contact Form Position", "");
            setting_definitions[CONTACT_FORM_POSITION].Visible = false;

            // OnBrowseSetting checks the setting id itself, because it receives browse events for
            // any setting in this collection.
            setting_definitions.SettingBrowsing += OnBrowseSetting;
            return true;
        }

        /// <summary>
        /// Lets the user build a value format by picking placeholders. For either format setting it
        /// maps the browse mode to a Xero model type, lists that type's properties as "{Name}"
        /// strings and appends the chosen ones to the new value. Other settings, and a browse mode
        /// with no case, pass through with no change and no cancel.
        /// </summary>
        private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                // Check if this is our object properties setting that needs our custom form
                if (e.CurrentSetting.Id == DISPLAY_VALUE_FORMAT || e.CurrentSetting.Id == HIDDEN_VALUE_FORMAT)
                {
                    // Reads the browse mode from the same action's settings, so the placeholders
                    // match the mode set alongside the format being edited.
                    var browse_mode = e.ActionSettings[BROWSE_MODE].Value;
                    Type object_type = null;
                    switch (browse_mode)
                    {
                        case SELECT_ACCOUNT:
                            object_type = typeof(Account);
                            break;

                        case SELECT_CONTACT:
                            object_type = typeof(Contact);
                            break;

                        case SELECT_CURRENCY:
                            object_type = typeof(Currency);
                            break;

                        case SELECT_INVENTORY_ITEM:
                            object_type = typeof(Item);
                            break;

                        case SELECT_INVOICE:
                            object_type = typeof(Invoice);
                            break;

                        case SELECT_PURCHASE_ORDER:
                            object_type = typeof(PurchaseOrder);
                            break;

                        case SELECT_TAX_RATE:
                            object_type = typeof(TaxRate);
                            break;

                        case SELECT_TRACKING_CATEGORY:
                            object_type = typeof(TrackingCategory);
                            break;

                        case SELECT_TRACKING_CATEGORY_OPTION:
                            object_type = typeof(TrackingOption);
                            break;
                    }

                    if (object_type != null)
                    {
                        e.Context.Logger.LogDebug("Getting object type properties using reflection");
                        // DeclaredOnly with Instance and Public lists only the public instance
                        // properties the model type declares itself, not inherited ones. Each name
                        // is wrapped in braces, the form that ReplaceValueFormatPlaceholders
                        // matches.
                        var placeholders = object_type.GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public)
                            .Select(x => "{" + x.Name + "}");
                        if (e.Context.GetService<IFormTools>().ShowChooseFromListForm(
                            "Object Properties", $"{object_type.Name} Placeholders", placeholders, null, true,
                            out var selected, null, e.Context.OwnerWindowHandle) == ActionResult.OK)
                        {
                            // Choices are joined with no separator and appended to the current
                            // value. For example, "{Code}" plus a pick of "{Name}" becomes
                            // "{Code}{Name}".
                            e.NewValue += String.Join("", selected);
                        }
                        else
                        {
                            // Closing the chooser without OK also cancels the setting browse.
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged with its full text, shown to the user by its message, and
                // cancels the browse.
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage(ex.Message);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Reports hidden data exactly when the hidden value format is non-empty.
        /// ReplaceValuesWithSelectedItems applies the same test before it writes hidden values.
        /// </summary>
        public ActionResult FieldReturnsHiddenData(IContext context,
            ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = !String.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);
            return ActionResult.OK;
        }

        public ActionResult GetKfiFieldType(IContext context,
            ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            // A checked Display As List makes the field a drop-down, filled by the DisplayAsList
            // path of PerformFieldBrowseOrLookup. Otherwise the field is a text box with a browse
            // button that reaches the search form.
            field_type = kfi_field_settings[DISPLAY_AS_LIST].Checked ? KfiFieldTypes.DropDownList : KfiFieldTypes.TextWithBrowse;
            return ActionResult.OK;
        }

        /// <summary>
        /// Takes the same path as GetFieldValues and differs only in its error message prefix.
        /// Results are written in place into the two lists the caller passes.
        /// </summary>
        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings,
            ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                // If no client can be created, Error is returned without a message of its own
                // here.
                if (!_connector.CreateApiClient(context, connection_settings, out var client))
                {
                    return ActionResult.Error;
                }

                var browse_mode = kfi_field_settings[BROWSE_MODE].Value;
                var use_caching = kfi_field_settings[USE_CACHING].Checked;
                var lookup_parameters = ParseLookupParameters(context, kfi_field_settings, client);
                return PerformFieldBrowseOrLookup(context, client, lookup_parameters, display_values, hidden_values);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Takes the same path as ShowBrowseDialog. A thrown exception is logged, shown with a
        /// "GetFieldValues Ex:" prefix and turned into Error, so it never reaches the caller.
        /// </summary>
        public ActionResult GetFieldValues(IContext context,
            ISettings connection_settings, ISettings kfi_field_settings,
            List<string> display_values, List<string> hidden_values)
        {
            try
            {
                if (!_connector.CreateApiClient(context, connection_settings, out var client))
                {
                    return ActionResult.Error;
                }

                var browse_mode = kfi_field_settings[BROWSE_MODE].Value;
                var use_caching = kfi_field_settings[USE_CACHING].Checked;
                var lookup_parameters = ParseLookupParameters(context, kfi_field_settings, client);
                return PerformFieldBrowseOrLookup(context, client, lookup_parameters, display_values, hidden_values);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("GetFieldValues Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        #endregion
        #endregion


        #region Private Methods

        /// <summary>
        /// The shape of the client's typed search methods: a where clause, a result limit and the
        /// caching flag.
        /// </summary>
        private delegate Task<List<T>> SearchDelegate<T>(String linq_where_clause, int max_results, bool use_cache);

        /// <summary>
        /// Adapts a typed search method to the search form's delegate, which takes only a where
        /// clause and a limit and yields a list of objects. The caching flag is fixed when the
        /// wrapper is made. ConfigureAwait(false) keeps this wrapper's own continuation off the
        /// captured context, which matters because PerformFieldBrowseOrLookup blocks on the
        /// returned task.
        /// </summary>
        private static Search_Form.SearchDelegate WrapSearchDelegate<T>(SearchDelegate<T> generic_search_delegate, bool use_cache)
        {
            // Search form expects non generic task of object list
            return new Search_Form.SearchDelegate(async (linq_where_clause, max_results) =>
                (await generic_search_delegate.Invoke(linq_where_clause, max_results, use_cache)
                    .ConfigureAwait(false)).Cast<object>().ToList());
        }


        /// <summary>
        /// Copies the field settings into a LookupSettings, then uses the browse mode to set the
        /// title, the wrapped search method and the columns. DisplayColumns starts as a clone of
        /// SearchColumns, and some modes add more columns to it afterwards. A browse mode that
        /// matches no case leaves the title, search method and columns unset.
        /// </summary>
        private static LookupSettings ParseLookupParameters(IContext context,
            ISettings kfi_field_settings, XeroClient client)
        {
            // Primary query placeholders are replaced here, once per call, so the query run later
            // is already resolved text.
            var lookup_settings = new LookupSettings
            {
                PrimaryQuery = context.ReplacePlaceholders(kfi_field_settings[PRIMARY_QUERY].Value),
                ResultType = EnumUtil.GetValue<PrimaryQueryResultTypes>(kfi_field_settings[PRIMARY_QUERY_RESULT_TYPE].Value),
                FallbackAction = EnumUtil.GetValue<PrimaryQueryFallbackActions>(kfi_field_settings[PRIMARY_QUERY_FALLBACK_ACTION].Value),
                ExistingValueAction = EnumUtil.GetValue<ExistingValueActions>(kfi_field_settings[EXISTING_VALUE_ACTION].Value),
                DisplayValueFormat = kfi_field_settings[DISPLAY_VALUE_FORMAT].Value,
                HiddenValueFormat = kfi_field_settings[HIDDEN_VALUE_FORMAT].Value,
                DisplayAsList = kfi_field_settings[DISPLAY_AS_LIST].Checked,
                SearchFormPosition = kfi_field_settings[SEARCH_FORM_POSITION],
                ContactFormPosition = kfi_field_settings[CONTACT_FORM_POSITION]
            };

            var browse_mode = kfi_field_settings[BROWSE_MODE].Value;
            var use_caching = kfi_field_settings[USE_CACHING].Checked;
            // Read once and captured by the item and invoice lambdas below.
            var unit_decimal_places = UnitDecimalPlaces.GetValue(kfi_field_settings);
            // ReSharper disable SwitchStatementMissingSomeCases
            // ReSharper disable SwitchStatementHandlesSomeKnownEnumValuesWithDefault
            switch (browse_mode)
            {
                case SELECT_ACCOUNT:
                    lookup_settings.Title = SELECT_ACCOUNT;
                    lookup_settings.SearchMethod = DefaultKfiBrowseProvider.WrapSearchDelegate<Account>(client.GetAccountsAsync, use_caching);
                    lookup_settings.SearchColumns = new SearchFormColumnCollection();
                    lookup_settings.SearchColumns.Add("Code", "Code", SearchFormColumnTypes.String);
                    lookup_settings.SearchColumns.Add("Name", "Name", SearchFormColumnTypes.String);
                    lookup_settings.DisplayColumns = lookup_settings.SearchColumns.Clone();
                    break;

                case SELECT_CONTACT:
                    lookup_settings.Title = SELECT_CONTACT;
                    lookup_settings.SearchMethod = DefaultKfiBrowseProvider.WrapSearchDelegate<Contact>(client.GetContactsAsync, use_caching);
                    lookup_settings.SearchColumns = new SearchFormColumnCollection();
                    lookup_settings.SearchColumns.Add("Name", "Name", SearchFormColumnTypes.String);
                    lookup_settings.SearchColumns.Add("EmailAddress", "Email", SearchFormColumnTypes.String);
                    lookup_settings.DisplayColumns = lookup_settings.SearchColumns.Clone();
                    lookup_settings.DisplayColumns.Add("TaxNumber", "TaxNumber", SearchFormColumnTypes.String);
                    lookup_settings.DisplayColumns.Add("IsCustomer", "Customer", SearchFormColumnTypes.Boolean);
                    lookup_settings.DisplayColumns.Add("IsSupplier", "Supplier", SearchFormColumnTypes.Boolean);
                    // Only contacts allow adding an item from the search form. The lambda reads
                    // ContactFormPosition from lookup_settings when it runs, not when it is
                    // created.
                    lookup_settings.AllowAddItem = true;
                    lookup_settings.AddItemMethod = (e) =>
                        DefaultKfiBrowseProvider.SearchFormAddContact(lookup_settings.ContactFormPosition, e);
                    break;

                case SELECT_CURRENCY:
                    lookup_settings.Title = SELECT_CURRENCY;
                    lookup_settings.SearchMethod = DefaultKfiBrowseProvider.WrapSearchDelegate<Currency>(client.GetCurrenciesAsync, use_caching);
                    lookup_settings.SearchColumns = new SearchFormColumnCollection();
                    lookup_settings.SearchColumns.Add("Code", "Code", SearchFormColumnTypes.String);
                    lookup_settings.DisplayColumns = lookup_settings.SearchColumns.Clone();
                    break;

                case SELECT_INVENTORY_ITEM:
                    // The title differs from the browse mode text here, as it also does for
                    // tracking category options.
                    lookup_settings.Title = "Select Item";
                    // GetItemsAsync takes an extra decimal-places argument. A lambda adapts it to
                    // the three-parameter delegate and passes the value read above. Invoices use
                    // the same approach.
                    lookup_settings.SearchMethod = DefaultKfiBrowseProvider.WrapSearchDelegate<Item>(
                        (p1, p2, p3) => client.GetItemsAsync(p1, p2, p3, unit_decimal_places), use_caching);
                    lookup_settings.SearchColumns = new SearchFormColumnCollection();
                    lookup_settings.SearchColumns.Add("Code", "Code", SearchFormColumnTypes.String);
                    lookup_settings.SearchColumns.Add("Description", "Description", SearchFormColumnTypes.String);
                    lookup_settings.DisplayColumns = lookup_settings.SearchColumns.Clone();
                    break;

                case SELECT_INVOICE:
                    lookup_settings.Title = SELECT_INVOICE;
                    lookup_settings.SearchMethod = DefaultKfiBrowseProvider.WrapSearchDelegate<Invoice>(
                        (p1, p2, p3) => client.GetInvoicesAsync(p1, p2, p3, unit_decimal_places), use_caching);
                    lookup_settings.SearchColumns = new SearchFormColumnCollection();
                    lookup_settings.SearchColumns.Add("InvoiceNumber", "Invoice Number", SearchFormColumnTypes.String);
                    lookup_settings.SearchColumns.Add("Reference", "Reference", SearchFormColumnTypes.String);
                    lookup_settings.SearchColumns.Add("Contact.Name", "Contact", SearchFormColumnTypes.String);
                    lookup_settings.DisplayColumns = lookup_settings.SearchColumns.Clone();
                    lookup_settings.DisplayColumns.Add("SubTotal", "SubTotal", SearchFormColumnTypes.Decimal);
                    lookup_settings.DisplayColumns.Add("Total", "Total", SearchFormColumnTypes.Decimal);
                    break;

                case SELECT_PURCHASE_ORDER:
                    lookup_settings.Title = SELECT_PURCHASE_ORDER;
                    lookup_settings.SearchMethod = DefaultKfiBrowseProvider.WrapSearchDelegate<PurchaseOrder>(client.GetPurchaseOrdersAsync, use_caching);
                    lookup_settings.SearchColumns = new SearchFormColumnCollection();
                    lookup_settings.SearchColumns.Add("PurchaseOrderNumber", "Purchase Order Number", SearchFormColumnTypes.String);
                    lookup_settings.SearchColumns.Add("Reference", "Reference", SearchFormColumnTypes.String);
                    lookup_settings.SearchColumns.Add("Contact.Name", "Contact", SearchFormColumnTypes.String);
                    lookup_settings.DisplayColumns = lookup_settings.SearchColumns.Clone();
                    lookup_settings.DisplayColumns.Add("SubTotal", "SubTotal", SearchFormColumnTypes.Decimal);
                    lookup_settings.DisplayColumns.Add("Total", "Total", SearchFormColumnTypes.Decimal);
                    break;

                case SELECT_TAX_RATE:
                    lookup_settings.Title = SELECT_TAX_RATE;
                    lookup_settings.SearchMethod = DefaultKfiBrowseProvider.WrapSearchDelegate<TaxRate>(client.GetTaxRatesAsync, use_caching);
                    lookup_settings.SearchColumns = new SearchFormColumnCollection();
                    lookup_settings.SearchColumns.Add("Name", "Name", SearchFormColumnTypes.String);
                    lookup_settings.DisplayColumns = lookup_settings.SearchColumns.Clone();
                    lookup_settings.DisplayColumns.Add("DisplayTaxRate", "Tax Rate", SearchFormColumnTypes.Decimal);
                    break;

                case SELECT_TRACKING_CATEGORY:
                    lookup_settings.Title = SELECT_TRACKING_CATEGORY;
                    lookup_settings.SearchMethod = DefaultKfiBrowseProvider.WrapSearchDelegate<TrackingCategory>(client.GetTrackingCategoriesAsync, use_caching);
                    lookup_settings.SearchColumns = new SearchFormColumnCollection();
                    lookup_settings.SearchColumns.Add("Name", "Name", SearchFormColumnTypes.String);
                    lookup_settings.DisplayColumns = lookup_settings.SearchColumns.Clone();
                    break;

                case SELECT_TRACKING_CATEGORY_OPTION:
                    lookup_settings.Title = "Select Tracking Category Option";
                    lookup_settings.SearchMethod = DefaultKfiBrowseProvider.WrapSearchDelegate<TrackingOption>(client.GetTrackingCategoryOptionsAsync, use_caching);
                    lookup_settings.SearchColumns = new SearchFormColumnCollection();
                    lookup_settings.SearchColumns.Add("Name", "Name", SearchFormColumnTypes.String);
                    lookup_settings.DisplayColumns = lookup_settings.SearchColumns.Clone();
                    break;
            }
            // ReSharper restore SwitchStatementMissingSomeCases
            // ReSharper restore SwitchStatementHandlesSomeKnownEnumValuesWithDefault
            return lookup_settings;
        }
        

        /// <summary>
        /// Fills display_values and hidden_values in place and returns OK, or Cancel when the user
        /// closes the search form without choosing. Steps, in order: keep an existing value; run
        /// the primary query and return on a clear outcome; otherwise fetch all items and either
        /// return them as a list or let the user pick in the search form.
        /// </summary>
        private static ActionResult PerformFieldBrowseOrLookup(IContext context, XeroClient client, LookupSettings lookup_parameters,
            List<string> display_values, List<string> hidden_values)
        {
            // ReSharper disable SwitchStatementMissingSomeCases
            // ReSharper disable SwitchStatementHandlesSomeKnownEnumValuesWithDefault

            // Check existing value action
            var current_display_value = display_values.Any() ? display_values[0] : null;
            // Only the first display value counts. An empty list, or a first entry that is null or
            // empty, means the field has no value.
            var has_value = !String.IsNullOrEmpty(current_display_value);
            if (has_value && lookup_parameters.ExistingValueAction == ExistingValueActions.KeepExisting)
            {
                // We're done. Leave existing value
                return ActionResult.OK;
            }

            // Execute primary query
            List<object> search_results = null;
            // The primary query runs only when one is configured. It is skipped when the field has
            // a value and the action is ShowAvailableItems, which sends that case straight to the
            // search for all items.
            if (!String.IsNullOrEmpty(lookup_parameters.PrimaryQuery))
            {
                // Do primary query to check configured criteria

                // Check if existing value action is to show available items
                if (!has_value || lookup_parameters.ExistingValueAction != ExistingValueActions.ShowAvailableItems)
                {
                    var max_results = lookup_parameters.ResultType == PrimaryQueryResultTypes.FirstItem ? 1 : 0;
                    context.Logger.LogInformation($"Executing primary query: {lookup_parameters.PrimaryQuery}");
                    // Blocks the calling thread until the async search finishes, because this
                    // method returns its result synchronously.
                    search_results = lookup_parameters.SearchMethod.Invoke(lookup_parameters.PrimaryQuery, max_results).GetAwaiter().GetResult();
                    context.Logger.LogInformation($"{search_results.Count} results found");
                    // Four outcomes return here. Any other case falls through: no results with
                    // fallback ShowAvailableItems, or more than one result for AllItems without a
                    // list. For example, AllItems with 3 results and Display As List unchecked
                    // reaches the search form below.
                    if (search_results.Count == 0 && lookup_parameters.FallbackAction == PrimaryQueryFallbackActions.Ignore)
                    {
                        // Nothing found and fallback action is ignore
                        context.Logger.LogInformation("No items to return");
                        // Passing no items clears the display values, and also the hidden values
                        // when a hidden format is set, so the field's old value is removed.
                        ReplaceValuesWithSelectedItems(context.Logger, Enumerable.Empty<object>(), lookup_parameters, display_values, hidden_values);
                        return ActionResult.OK;
                    }
                    if (search_results.Count > 0 && lookup_parameters.ResultType == PrimaryQueryResultTypes.FirstItem)
                    {
                        // One or more items found and we're only showing the first result
                        context.Logger.LogInformation("Returning first item");
                        // Take(1) keeps only the first item even if the search returned more than
                        // the limit of 1.
                        ReplaceValuesWithSelectedItems(context.Logger, search_results.Take(1), lookup_parameters, display_values, hidden_values);
                        return ActionResult.OK;
                    }
                    if (search_results.Count == 1 && lookup_parameters.ResultType == PrimaryQueryResultTypes.AllItems)
                    {
                        // Only one item found and we're showing all items
                        context.Logger.LogInformation("Returning only item");
                        ReplaceValuesWithSelectedItems(context.Logger, search_results, lookup_parameters, display_values, hidden_values);
                        return ActionResult.OK;
                    }
                    if (search_results.Count > 1 && lookup_parameters.ResultType == PrimaryQueryResultTypes.AllItems && lookup_parameters.DisplayAsList)
                    {
                        // Multiple items found, and we're returning all items to be displayed in a list
                        context.Logger.LogInformation("Returning all items");
                        ReplaceValuesWithSelectedItems(context.Logger, search_results, lookup_parameters, display_values, hidden_values);
                        return ActionResult.OK;
                    }
                }
            }

            // search_results is null when no primary query ran, or empty after a fallback to
            // ShowAvailableItems. The search is then called with an empty where clause and 0,
            // which is logged as a search for all items. Non-empty primary query results are kept
            // as they are.
            if (search_results == null || search_results.Count == 0)
            {
                context.Logger.LogInformation("Executing search for all items");
                search_results = lookup_parameters.SearchMethod.Invoke("", 0).GetAwaiter().GetResult();
                context.Logger.LogInformation($"{search_results.Count} results found");
            }

            // Return list of items
            if (lookup_parameters.DisplayAsList)
            {
                // In list mode each item found becomes one entry, and the display and hidden
                // values stay in matching order.
                context.Logger.LogInformation("Returning all items");
                ReplaceValuesWithSelectedItems(context.Logger, search_results, lookup_parameters, display_values, hidden_values);
                return ActionResult.OK;
            }

            // Display user browse form
            using var f = new Search_Form();
            // The form receives the search method and columns, not search_results, so it runs its
            // own searches through SearchHandler.
            f.SearchColumns.AddRange(lookup_parameters.SearchColumns);
            f.DisplayColumns.AddRange(lookup_parameters.DisplayColumns);
            f.SearchHandler += lookup_parameters.SearchMethod;
            f.AddItemHandler += lookup_parameters.AddItemMethod;
            // The form is positioned from the hidden SearchFormPosition setting and owned by the
            // host window. Only OK writes the selection. Any other result returns Cancel and
            // leaves both lists as they were.
            if (f.ShowDialog(context, lookup_parameters.SearchFormPosition, client, lookup_parameters.Title,
                lookup_parameters.AllowAddItem, false, context.OwnerWindowHandle, out var selection) == DialogResult.OK)
            {
                context.Logger.LogInformation("Returning user selection");
                ReplaceValuesWithSelectedItems(context.Logger, new[] { selection }, lookup_parameters, display_values, hidden_values);
                return ActionResult.OK;
            }

            // User cancelled
            return ActionResult.Cancel;
        }

        /// <summary>
        /// Opens the contact form for the search form's add-item request. On OK the new contact
        /// becomes the event's NewItem and true is returned; otherwise NewItem is not set and false
        /// is returned.
        /// </summary>
        private static bool SearchFormAddContact(ISetting form_position, Search_Form.AddItemEventArgs e)
        {
            using var f = new Contact_Form();
            if (f.ShowDialog(e.Context, form_position, e.OwnerHandle, e.Client, out var c) == DialogResult.OK)
            {
                e.NewItem = c;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Display values are always cleared and refilled, one per item in order. Hidden values are
        /// replaced only when a hidden format is set; otherwise the caller's hidden list is left
        /// untouched, which matches FieldReturnsHiddenData reporting no hidden data.
        /// </summary>
        private static void ReplaceValuesWithSelectedItems(ILogger logger, IEnumerable<object> selected_items,
            LookupSettings lookup_parameters, List<string> display_values, List<string> hidden_values)
        {
            display_values.Clear();
            display_values.AddRange(selected_items.Select(item => ReplaceValueFormatPlaceholders(logger, lookup_parameters.DisplayValueFormat, item)));
            if (!String.IsNullOrEmpty(lookup_parameters.HiddenValueFormat))
            {
                hidden_values.Clear();
                hidden_values.AddRange(selected_items.Select(item => ReplaceValueFormatPlaceholders(logger, lookup_parameters.HiddenValueFormat, item)));
            }
        }

        /// <summary>
        /// Replaces each "{Property}" in the format with the object's property value as text, taken
        /// from XeroUtility.GetObjectPropertyValueString. Text outside braces is kept, and a null
        /// format yields an empty string.
        /// </summary>
        private static string ReplaceValueFormatPlaceholders(ILogger logger, string value_format, object query_object)
        {
            // Captures the text between a pair of braces, and "{}" has nothing to capture, so it
            // stays as it is. With "AccountNo:{Code}" the group holds "Code", so a Code value of
            // "200" gives "AccountNo:200".
            var pattern = @"\{([^\}]+)\}";
            MatchEvaluator evaluator = (Match match) => XeroUtility.GetObjectPropertyValueString(logger, query_object, match.Groups[1].Value);
            return Regex.Replace(value_format ?? "", pattern, evaluator, RegexOptions.IgnoreCase);
        }

        #endregion
    }
}
