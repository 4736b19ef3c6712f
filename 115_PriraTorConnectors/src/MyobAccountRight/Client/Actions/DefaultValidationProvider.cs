/*
 * Checks values against MYOB data by running an OData filter over one chosen kind of record, and
 * passes or fails depending on whether any records match. SettingDefinitions declares four
 * settings under fixed keys, and ValidateValues reads them back by the same keys. The chosen list
 * entry is mapped to a LookupTypes value by LookupTypeFromName, and field placeholders are
 * substituted into the query. LookupItems then dispatches the built filter to the matching
 * ApiClient getter. The validation mode turns the returned records into is_valid.
 */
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


namespace PriraTor.Connectors.MyobAccountRight.Client.Actions
{
    internal class DefaultValidationProvider : IValidation
    {
        #region Settings

        // Setting keys
        private const string LOOKUP_MODE = "LookupMode";
        /// <summary>
        /// Settings are looked up by these key strings in ValidateValues, so a key must stay
        /// identical to the one used when the setting was declared.
        /// </summary>
        private const string LOOKUP_QUERY = "LookupQuery";
        private const string VALIDATION_MODE = "ValidationMode";
        private const string USE_CACHING = "UseCaching";

        // Lookup types
        private const string SELECT_ACTIVITY = "Select Activity";
        /// <summary>
        /// The same text is the list entry shown to the user, the value saved in settings, and the
        /// case label in LookupTypeFromName. Changing a string leaves settings saved with the old
        /// text unmatched, so they throw when validated.
        /// </summary>
        private const string SELECT_ACCOUNT = "Select Account";
        private const string SELECT_CATEGORY = "Select Category";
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

        // Available browse modes
        private readonly string[] BROWSE_MODES = new string[]
        {
            SELECT_ACTIVITY,
            SELECT_ACCOUNT,
            SELECT_CATEGORY,
            SELECT_CUSTOMER,
            SELECT_EMPLOYEE,
            SELECT_INVENTORY_ITEM,
            SELECT_JOB,
            SELECT_PURCHASE_BILL,
            SELECT_PURCHASE_ORDER,
            SELECT_SALE_INVOICE,
            SELECT_SALE_ORDER,
            SELECT_SUPPLIER,
            SELECT_TAXCODE,
        };

        // Available validation modes
        private readonly string[] VALIDATION_MODES;

        /// <summary>
        /// Internal key that LookupItems switches on; each member has exactly one display string in
        /// LookupTypeFromName and one ApiClient getter in LookupItems.
        /// </summary>
        private enum LookupTypes
        {
            Activity,
            Account,
            Category,
            Customer,
            Employee,
            InventoryItem,
            Job,
            PurchaseBill,
            PurchaseOrder,
            SaleInvoice,
            SaleOrder,
            Supplier,
            TaxCode
        }
        /// <summary>
        /// Stored in settings by its Description text, not its member name, and read back with
        /// GetValue&lt;ValidationModes&gt;() in ValidateValues.
        /// </summary>
        private enum ValidationModes
        {
            [Description("Success When Exists")]
            SuccessWhenExists,
            [Description("Fail When Exists")]
            FailWhenExists,
        }

        #endregion
        
        #region Fields

        /// <summary>
        /// Supplies the MYOB client through GetOrCreateClient on every ValidateValues call.
        /// </summary>
        private readonly Connector _connector;

        #endregion

        #region Constructador

        public DefaultValidationProvider(Connector connector)
        {
            _connector = connector;
            // Built from each member's GetDescription() text in declaration order. A new
            // ValidationModes member therefore appears as a choice automatically, but
            // ValidateValues treats it like SuccessWhenExists through its default case.
            VALIDATION_MODES = Enum.GetValues(typeof(ValidationModes)).Cast<ValidationModes>().Select(i => i.GetDescription()).ToArray();
        }

        #endregion

        #region IValidation members

        /// <see cref="IValidation.SettingDefinitions" />
        public bool SettingDefinitions(IContext context, ISettings validation_settings)
        {
            // The list defaults to the account lookup, and only BROWSE_MODES entries can be
            // chosen, which keeps LookupTypeFromName's default case out of normal use.
            validation_settings.AddListSetting(LOOKUP_MODE, "Lookup Type", "Select the type of lookup to perform", ConnectorEditModes.Preset, SELECT_ACCOUNT, BROWSE_MODES);
            // The <<F1>> token in the help text is the kind of placeholder that ValidateValues
            // replaces through context.ReplacePlaceholders. The empty default makes validation
            // return Error until a query is entered.
            validation_settings.AddTextSetting(LOOKUP_QUERY, "Lookup Query", "Specify an ODATA filter string to be used to find an object of the specified lookup type. The following query can be used to lookup a supplier by ABN where Field1 contains the ABN number: \"BuyingDetails/ABN eq '<<F1>>'\".", ConnectorTextBoxValidations.None, "");
            validation_settings.AddListSetting(VALIDATION_MODE, "Validation Mode", "The validation mode to apply based on the lookup results", ConnectorEditModes.Preset, ValidationModes.SuccessWhenExists.GetDescription(), VALIDATION_MODES);
            // Checked by default; ValidateValues reads the flag through the Checked property and
            // passes it to each ApiClient getter.
            validation_settings.AddCheckBoxSetting(USE_CACHING, "Use Caching", "Check this to cache data from the server to limit the number of API transactions", "true", "false", true);

            return true;
        }

        /// <see cref="IValidation.ValidateValues" />
        public ActionResult ValidateValues(IContext context, ISettings connection_settings, ISettings validation_settings, IEnumerable<string> values_to_validate, IList<string> validation_errors, out bool is_valid)
        {
            // Assigned first so that every early return, including the error paths, reports the
            // values as not valid.
            is_valid = false;

            // Everything runs inside the try, so an unknown lookup name, an unreadable mode or a
            // failing API call all end in the catch and return Error rather than throwing to the
            // caller.
            try
            {
                // create/get the MyoB client connection
                if (!_connector.GetOrCreateClient(context, connection_settings, out ApiClient connection))
                {
                    // -1 = The action failed and all other actions in the chain should be aborted
                    return ActionResult.Error;
                }

                // lookup the lookup type id by the name
                LookupTypes lookup_type = LookupTypeFromName(validation_settings[LOOKUP_MODE].Value);
                // replace the lookup query placeholders with field values
                string lookup_query = context.ReplacePlaceholders(validation_settings[LOOKUP_QUERY].Value);
                // determine if we should use cached data
                bool use_cache = validation_settings[USE_CACHING].Checked;
                // the action to take based on the search results
                ValidationModes validation_mode = validation_settings[VALIDATION_MODE].Value.GetValue<ValidationModes>();

                // Tested after placeholder replacement, so the check applies to the text that
                // would actually be sent as the filter.
                if (string.IsNullOrEmpty(lookup_query))
                {
                    context.Logger.LogWarning("Validation lookup must not be blank");
                    validation_errors.Add("Validation lookup must not be blank");

                    // -1 = The action failed and all other actions in the chain should be aborted
                    return ActionResult.Error;
                }

                // The query text goes into the builder's Filter, and the builder's Text, not the
                // raw query, is what LookupItems receives.
                ODataQueryBuilder odata_builder = new ODataQueryBuilder();
                odata_builder.Filter.Write(lookup_query);

                context.Logger.LogInformation("Executing validation lookup");

                // perform the lookup
                IEnumerable<object> lookup_results = LookupItems(context, connection, lookup_type, odata_builder.Text, use_cache);

                // Example: with FailWhenExists, 0 matches gives valid and 2 matches gives not
                // valid. With SuccessWhenExists, 1 or more matches gives valid, and 0 matches or
                // null gives not valid. Both modes treat null results the same as an empty result.
                switch (validation_mode)
                {
                    case ValidationModes.FailWhenExists:
                        is_valid = lookup_results == null || lookup_results.Any() == false;
                        break;
                    // Any mode other than FailWhenExists lands here, including SuccessWhenExists.
                    default:
                        is_valid = lookup_results?.Any() == true;
                        break;
                }

                // 1 = The action completed successfully and all other actions in the chain should be aborted
                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the user sees only the message text.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ValidateValues Ex: " + ex.Message);

                // -1 = The action failed and all other actions in the chain should be aborted
                return ActionResult.Error;
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Performs the specific MYOB lookup action in order to retrieve information about a resource
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="connection">The MYOB client connection</param>
        /// <param name="lookup_type">The lookup type</param>
        /// <param name="odata_filter">An ODATA filter to apply when retrieving MYOB data</param>
        /// <param name="use_cache">Determines if data cached on the server should be used</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        private static IEnumerable<object> LookupItems(IContext context, ApiClient connection, LookupTypes lookup_type, string odata_filter, bool use_cache)
        {
            // Logs the final filter text after placeholder replacement, which helps when checking
            // what was sent.
            context.Logger.LogInformation("Executing query: " + odata_filter);

            IEnumerable<object> results;
            // Every getter receives the same filter and cache flag; only the resource type
            // differs.
            switch (lookup_type)
            {
                case LookupTypes.Activity:
                    results = connection.GetActivities(odata_filter, use_cache);
                    break;
                case LookupTypes.Account:
                    results = connection.GetAccounts(odata_filter, use_cache);
                    break;
                case LookupTypes.Category:
                    results = connection.GetCategories(odata_filter, use_cache);
                    break;
                case LookupTypes.Customer:
                    results = connection.GetCustomers(odata_filter, use_cache);
                    break;
                case LookupTypes.Employee:
                    results = connection.GetEmployees(odata_filter, use_cache);
                    break;
                case LookupTypes.InventoryItem:
                    results = connection.GetItems(odata_filter, use_cache);
                    break;
                case LookupTypes.Job:
                    results = connection.GetJobs(odata_filter, use_cache);
                    break;
                case LookupTypes.PurchaseBill:
                    results = connection.GetPurchaseBills(odata_filter, use_cache);
                    break;
                case LookupTypes.PurchaseOrder:
                    results = connection.GetPurchaseOrders(odata_filter, use_cache);
                    break;
                case LookupTypes.SaleInvoice:
                    results = connection.GetSaleInvoices(odata_filter, use_cache);
                    break;
                case LookupTypes.SaleOrder:
                    results = connection.GetSaleOrders(odata_filter, use_cache);
                    break;
                case LookupTypes.Supplier:
                    results = connection.GetSuppliers(odata_filter, use_cache);
                    break;
                case LookupTypes.TaxCode:
                    results = connection.GetTaxCodes(odata_filter, use_cache);
                    break;
                // Reached only for a value outside the declared members, because
                // LookupTypeFromName returns only defined ones; ValidateValues catches the
                // exception.
                default:
                    throw new ArgumentException($"Invalid lookup type '{lookup_type}'");
            }
            // Count() walks the sequence and null logs as 0. If the getter returns a deferred
            // sequence, this walk and the later Any() in ValidateValues each enumerate it
            // separately.
            context.Logger.LogInformation($"Search returned {results?.Count() ?? 0} result(s)");
            return results;
        }

        /// <summary>
        /// Gets a <see cref="LookupTypes"/> by the lookup type name
        /// </summary>
        /// <param name="lookup_type_name">The name of the <see cref="LookupTypes"/></param>
        /// <returns>The <see cref="LookupTypes"/> item</returns>
        /// <exception cref="ArgumentException"></exception>
        private static LookupTypes LookupTypeFromName(string lookup_type_name)
        {
            // An exact, case-sensitive match against the constants. A null, misspelt or
            // out-of-date saved value throws, and ValidateValues turns that into Error.
            switch (lookup_type_name)
            {
                case SELECT_ACTIVITY: return LookupTypes.Activity;
                case SELECT_ACCOUNT: return LookupTypes.Account;
                case SELECT_CATEGORY: return LookupTypes.Category;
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
                default:
                    throw new ArgumentException("Invalid validation lookup type '" + lookup_type_name + "'");
            }
        }

        #endregion
    }
}
