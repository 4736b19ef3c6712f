/*
 * Validates values by running a configured Xero lookup query and deciding pass or fail on whether
 * any object matched. SettingDefinitions registers the lookup type, query, validation mode,
 * caching and unit decimal places settings, and ValidateValues reads them back by the same keys.
 * ValidateValues builds an API client through the connector, fills placeholders in the query and
 * calls LookupItemsAsync, which picks one client call per lookup type. The outcome goes out
 * through is_valid, while the returned ActionResult only says whether the lookup itself ran.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Service;
// The desktop SDK's types, where the service SDK's namespace is imported too.
using ActionResult = PriraTor.Connectors.Sdk.Client.ActionResult;
using IContext = PriraTor.Connectors.Sdk.Client.IContext;
using ISetting = PriraTor.Connectors.Sdk.Client.ISetting;
using ISettings = PriraTor.Connectors.Sdk.Client.ISettings;
using PriraTor.Connectors.Xero.Library;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace PriraTor.Connectors.Xero.Client.Actions
{
    /// <summary>
    /// Provides default validation functionality for the Xero connector.
    /// </summary>
    internal class DefaultValidationProvider : IValidation
    {
        /// <summary>
        /// Setting keys shared by SettingDefinitions and ValidateValues; changing one here changes
        /// both the registered setting and the lookup of its value.
        /// </summary>
        private const string LOOKUP_TYPE = "LookupType";
        private const string LOOKUP_QUERY = "LookupQuery";
        private const string VALIDATION_MODE = "ValidationMode";
        private const string USE_CACHING = "UseCaching";
        private const string ACCOUNT = "Account";
        private const string CONTACT = "Contact";
        private const string CURRENCY = "Currency";
        /// <summary>
        /// These display names serve both as the list options and as the switch labels in
        /// LookupItemsAsync, so a stored value that no longer matches a label reaches the default
        /// case and throws ArgumentException.
        /// </summary>
        private const string INVENTORY_ITEM = "Inventory Item";
        private const string INVOICE = "Invoice";
        private const string PURCHASE_ORDER = "Purchase Order";
        private const string TAX_RATE = "Tax Rate";
        private const string TRACKING_CATEGORY = "Tracking Category";
        private const string TRACKING_CATEGORY_OPTION = "Tracking Category Option";

        private readonly Connector _connector;
        /// <summary>
        /// Order here is the order the options appear in the Lookup Type list.
        /// </summary>
        private readonly string[] LOOKUP_TYPES = new string[] { 
            ACCOUNT, CONTACT, CURRENCY, INVENTORY_ITEM, INVOICE, PURCHASE_ORDER, TAX_RATE, TRACKING_CATEGORY, TRACKING_CATEGORY_OPTION
        };

        internal DefaultValidationProvider(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // One display string per ValidationModes value, produced by GetDescription in
            // declaration order, so a mode's integer value is its index in this array.
            var modes = Enum.GetValues(typeof(ValidationModes)).Cast<ValidationModes>().Select(i => i.GetDescription()).ToArray();

            // Lookup options
            setting_definitions.AddListSetting(LOOKUP_TYPE, "Lookup Type", "Select the type of lookup to perform", ConnectorEditModes.Default, defaultValue: ACCOUNT, LOOKUP_TYPES);
            // The query text goes through ReplacePlaceholders before use, so tokens such as <<F1>>
            // in the example are filled from the context at validation time.
            setting_definitions.AddTextSetting(LOOKUP_QUERY, "Lookup Query", "Specify a LINQ Where clause to be used to find one or more objects of the specified lookup type. The following query can be used to lookup a supplier by ABN where Field1 contains the ABN number: \"TaxNumber != NULL and TaxNumber.Replace(\" \",\"\") = \"<<F1>>\"\".", ConnectorTextBoxValidations.Default);

            // Resolution options
            setting_definitions.AddListSetting(VALIDATION_MODE, "Validation Mode", "The validation mode to apply based on the lookup results", ConnectorEditModes.Default, modes[(int)ValidationModes.SuccessWhenExists], modes);
            // Caching starts checked; the flag is passed unchanged to every client call in
            // LookupItemsAsync.
            setting_definitions.AddCheckBoxSetting(USE_CACHING, "Use Caching", "Check this to cache data from the server to limit the number of API transactions", "true", "false", true);
            UnitDecimalPlaces.AddSetting(setting_definitions);

            return true;
        }

        public ActionResult ValidateValues(IContext context, ISettings connection_settings, ISettings validation_settings, IEnumerable<string> values_to_validate, IList<string> validation_errors, out bool is_valid)
        {
            // The out value must be set on every path, so it starts false; callers should check
            // the ActionResult before relying on is_valid.
            is_valid = false;

            try
            {
                // A client that cannot be created ends validation with Failure, adding nothing to
                // validation_errors.
                if (!_connector.CreateApiClient(context, connection_settings, out XeroClient client))
                    return ActionResult.Failure;

                var lookup_type = validation_settings[LOOKUP_TYPE].Value;
                var lookup_query = context.ReplacePlaceholders(validation_settings[LOOKUP_QUERY].Value, null, null);
                var use_cache = validation_settings[USE_CACHING].Checked;
                // The stored display text is converted back to the enum, so it must still match a
                // mode's display string.
                var validation_mode = validation_settings[VALIDATION_MODE].Value.GetValue<ValidationModes>();
                var unit_decimal_places = UnitDecimalPlaces.GetValue(validation_settings);

                // Validate
                if (string.IsNullOrEmpty(lookup_query))
                {
                    // The blank check runs after placeholder substitution, so a query that
                    // resolves to empty also fails here and leaves is_valid false.
                    context.Logger.LogWarning("Validation lookup must not be blank");
                    validation_errors.Add("Validation lookup must not be blank");
                    return ActionResult.Failure;
                }

                context.Logger.LogInformation("Executing validation lookup");
                // The interface method is synchronous, so the lookup is awaited by blocking;
                // GetAwaiter().GetResult() lets exceptions such as the unknown-type
                // ArgumentException reach the catch unwrapped.
                var result = LookupItemsAsync(context, client, lookup_type, lookup_query, use_cache, unit_decimal_places).GetAwaiter().GetResult();

                // Validate against result
                if (validation_mode == ValidationModes.FailWhenExists)
                {
                    // Fail When Exists: a null or empty result is valid; if the query matches one
                    // contact, the result holds one item and is_valid becomes false.
                    is_valid = (result != null) ? !result.Any() : true;
                    return ActionResult.Success;
                }
                else
                {
                    // Any other mode needs at least one match; a null result counts as none,
                    // giving false.
                    is_valid = (result != null) ? result.Any() : false;
                    return ActionResult.Success;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged in full, its message is shown to the user, and Failure
                // is returned with is_valid still false.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ValidateValues Ex: {ex.Message}");
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Returns whatever the chosen client call returned, which may be null; ValidateValues
        /// treats null as no match.
        /// </summary>
        private static async Task<IEnumerable<object>> LookupItemsAsync(IContext context, XeroClient client, string lookup_type, string lookup_query, bool use_cache, int? unit_decimal_places)
        {
            context.Logger.LogInformation("Executing query: " + lookup_query);

            // Four our purposes we only want one item result so 
            // pass page size 1.
            var page_size = 1;

            // Execute lookup based on lookup type
            IEnumerable<object> map_items;
            // The switch compares exact, case-sensitive strings against the lookup type display
            // names.
            switch (lookup_type)
            {
                case ACCOUNT:
                    map_items = await client.GetAccountsAsync(lookup_query, page_size, use_cache).ConfigureAwait(false);
                    break;
                case CONTACT:
                    map_items = await client.GetContactsAsync(lookup_query, page_size, use_cache).ConfigureAwait(false);
                    break;
                case CURRENCY:
                    map_items = await client.GetCurrenciesAsync(lookup_query, page_size, use_cache).ConfigureAwait(false);
                    break;
                case INVENTORY_ITEM:
                    // Only item and invoice lookups take unit_decimal_places.
                    map_items = await client.GetItemsAsync(lookup_query, page_size, use_cache, unit_decimal_places).ConfigureAwait(false);
                    break;
                case INVOICE:
                    map_items = await client.GetInvoicesAsync(lookup_query, page_size, use_cache, unit_decimal_places).ConfigureAwait(false);
                    break;
                case PURCHASE_ORDER:
                    map_items = await client.GetPurchaseOrdersAsync(lookup_query, page_size, use_cache).ConfigureAwait(false);
                    break;
                case TAX_RATE:
                    map_items = await client.GetTaxRatesAsync(lookup_query, page_size, use_cache).ConfigureAwait(false);
                    break;
                case TRACKING_CATEGORY:
                    map_items = await client.GetTrackingCategoriesAsync(lookup_query, page_size, use_cache).ConfigureAwait(false);
                    break;
                case TRACKING_CATEGORY_OPTION:
                    map_items = await client.GetTrackingCategoryOptionsAsync(lookup_query, page_size, use_cache).ConfigureAwait(false);
                    break;
                default:
                    throw new ArgumentException($"Invalid lookup type '{lookup_type}'");
            }

            // The count is null-safe; Count() enumerates the returned sequence to produce it.
            context.Logger.LogInformation($"Search returned {map_items?.Count() ?? 0} result(s)");

            return map_items;
        }

        /// <summary>
        /// Values are 0 and 1 in order, which the index-based default in SettingDefinitions relies
        /// on.
        /// </summary>
        private enum ValidationModes
        {
            [Description("Success When Exists")]
            SuccessWhenExists = 0,

            [Description("Fail When Exists")]
            FailWhenExists
        }
    }
}
