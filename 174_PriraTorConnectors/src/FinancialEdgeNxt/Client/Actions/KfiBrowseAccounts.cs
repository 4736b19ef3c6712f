/*
 * Supplies a KFI field whose values are general ledger accounts read through the SKY API.
 * SettingDefinitions registers a list/lookup checkbox and two format strings, and wires a browse
 * handler that builds those formats from the property names of AccountDetail. GetFieldValues loads
 * every account once per session cache, formats each into a display/hidden pair and sorts the
 * pairs. ShowBrowseDialog instead opens a search form that pages through matching accounts and
 * formats the single one chosen. Both paths turn the "{Property}" placeholders in a format into
 * text by reading that property from the account by reflection.
 */
using Blackbaud.SkyApi;
using Blackbaud.SkyApi.GeneralLedger;
using PriraTor.Connectors.FinancialEdgeNxt.Forms;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Cache;
using PriraTor.Connectors.Shared.Core.Collections;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.FinancialEdgeNxt.Client.Actions
{
    internal class KfiBrowseAccounts : IKfiBrowse, IActionProvider
    {
        /// <summary>
        /// Keys used both to register the settings and to read their values back in the other
        /// methods.
        /// </summary>
        private const string DISPLAY_AS_LIST = "DisplayAsList";
        private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
        private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";

        private readonly Connector _connector;

        public KfiBrowseAccounts(Connector connector)
        {
            _connector = connector;
        }

        #region IKfiBrowse

        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddCheckBoxSetting(DISPLAY_AS_LIST, "Display As List", "Display as drop down list", "true", "false");
            kfi_field_settings.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", "Specify the format to use for the display value returned from the selected item (ie. \"{VendorName}\")");
            kfi_field_settings.AddBrowseSetting(HIDDEN_VALUE_FORMAT, "Hidden Value Format", "Specify the format to use for the output value returned from the selected item (ie. \"{VendorId}\")");

            // Only the two format settings react to this handler; browsing the checkbox setting
            // falls through without changes.
            kfi_field_settings.SettingBrowsing += OnBrowseKfiFieldSetting;

            return true;
        }

        private void OnBrowseKfiFieldSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                var setting_id = e.CurrentSetting.Id;
                if (setting_id == DISPLAY_VALUE_FORMAT || setting_id == HIDDEN_VALUE_FORMAT)
                {
                    e.Context.Logger.LogInformation($"Getting AccountDetail member names");

                    // Names come from the public properties of AccountDetail, sorted
                    // alphabetically, so the choices follow the model type rather than a fixed
                    // list.
                    var sorted_member_list = typeof(AccountDetail).GetProperties().Select(member => member.Name).OrderBy(name => name);

                    if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Account Summary Properties", "Select a Property", sorted_member_list, null, true, out var chosen_members, "", e.Context.OwnerWindowHandle) == ActionResult.Success)
                    {
                        // Each chosen name is wrapped in braces and the results are joined with
                        // "||" and appended to the current value, so choosing X and Y yields
                        // "{X}||{Y}" after whatever text was already there.
                        var member_names = chosen_members.Select(name => $"{{{name}}}");

                        e.NewValue += String.Join("||", member_names);
                    }
                    else
                    {
                        // Cancelling the chooser also cancels the browse, leaving the setting's
                        // value as it was.
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage($"OnBrowseKfiFieldSetting Ex: {ex.Message}");
                e.Cancel = true;
            }
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // Hidden data is reported only when a hidden format has been entered; an empty or null
            // format means display values alone.
            returns_hidden_data = !String.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);

            return ActionResult.Success;
        }

        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                context.Logger.LogInformation($"Getting account numbers list");

                var account_summaries_list = GetAccountsListCached(context, connection_settings);

                var lookup_items = GetLookupItemsFromCollection(context, account_summaries_list, kfi_field_settings[DISPLAY_VALUE_FORMAT].Value, kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);

                PopulateFieldValuesWithLookupItems(display_values, hidden_values, lookup_items);

                return ActionResult.Success;
            }
            catch (HttpClientException ex) when (ex.StatusCode == 401)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"GetFieldValues Ex: {ex.Message}");

                return ActionResult.AccessDenied;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"GetFieldValues Ex: {ex.Message}");

                return ActionResult.Failure;
            }
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            // Checked gives a drop-down List, unchecked a Lookup field.
            field_type = kfi_field_settings[DISPLAY_AS_LIST].Checked ? KfiFieldTypes.List : KfiFieldTypes.Lookup;

            return ActionResult.Success;
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                using (var form = new AccountSearch_Form())
                {
                    // The form calls this delegate for each search; only the filter text and
                    // result limit are passed on, and search_field is ignored.
                    BaseSearch_Form.SearchDelegate search = (search_field, filter_value, max_results) =>
                    {
                        context.Logger.LogInformation($"Searching accounts: FilterText='{filter_value}'");

                        return SearchAccounts(context, connection_settings, filter_value, max_results);
                    };

                    // Multi-select is off, so exactly one account is formatted into a single
                    // display and a single hidden value.
                    if (form.ShowDialog<AccountDetail>(context, null, context.OwnerWindowHandle, "Search for Account", search, allow_multi_select: false, null, out var account_summary) == System.Windows.Forms.DialogResult.OK)
                    {
                        display_values.Clear();
                        display_values.Add(ReplaceValueFormatPlaceholders(context, kfi_field_settings[DISPLAY_VALUE_FORMAT].Value, account_summary));

                        hidden_values.Clear();
                        hidden_values.Add(ReplaceValueFormatPlaceholders(context, kfi_field_settings[HIDDEN_VALUE_FORMAT].Value, account_summary));

                        return ActionResult.Success;
                    }
                }

                // Reached when the dialog closes with anything other than OK; the value lists are
                // left untouched.
                return ActionResult.Cancel;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");

                return ActionResult.Failure;
            }
        }

        #endregion

        private static void PopulateFieldValuesWithLookupItems(List<string> display_values, List<string> hidden_values, IEnumerable<LookupItem> lookup_items)
        {
            // Sort the lookup list by display value
            lookup_items = lookup_items.OrderBy(i => i.DisplayValue, new NaturalComparer());

            display_values.Clear();
            display_values.AddRange(lookup_items.Select(item => item.DisplayValue));

            hidden_values.Clear();
            hidden_values.AddRange(lookup_items.Select(item => item.HiddenValue));
        }

        /// <summary>
        /// Caches the full account list under the key "Accounts" in the client session cache; the
        /// first call pages through every account, and later calls in the same session read the
        /// stored list without contacting the service.
        /// </summary>
        private IEnumerable<AccountDetail> GetAccountsListCached(IContext context, ISettings connection_settings)
        {
            try
            {
                using (var client = _connector.CreateGeneralLedgerClient(context, connection_settings))
                {
                    // Is the account numbers list cached?
                    if ( !client.Session.Cache.Contains("Accounts") ) {
                        // Get all accounts from FE
                        var account_numbers = new MemoryCache<AccountDetail>();

                        // Each page request blocks on the async call; ToList fills the list
                        // completely while the client is still open and before it is stored.
                        account_numbers.Items = CollectionUtil.GetAll((offset, limit) =>
                        {
                            var page = client.SearchAccountsAsync(offset, limit).GetAwaiter().GetResult();
                            return new PageResult<AccountDetail>(page.Count, page.Value);
                        }, 0).ToList();

                        client.Session.Cache.Add("Accounts", account_numbers);
                    }

                    return client.Session.Cache.GetItems<AccountDetail>("Accounts");
                }
            }
            catch ( AggregateException ex )
            {
                // Sync-over-async calls wrap failures in AggregateException; rethrowing the inner
                // one lets callers such as GetFieldValues match an HttpClientException with status
                // 401.
                throw ex.Flatten().InnerException;
            }
        }

        private IEnumerable<AccountDetail> SearchAccounts(IContext context, ISettings connection_settings, string search_text, int max_results)
        {
            using (var client = _connector.CreateGeneralLedgerClient(context, connection_settings))
            {
                // Unlike the cached load, this passes the user's filter text to the service and
                // hands max_results to the paging helper.
                IEnumerable<AccountDetail> account_summaries = CollectionUtil.GetAll((offset, limit) =>
                {
                    var page = client.SearchAccountsAsync(offset, limit, search_text).GetAwaiter().GetResult();
                    return new PageResult<AccountDetail>( page.Count, page.Value );
                }, max_results);

                return account_summaries;
            }
        }

        private static IEnumerable<LookupItem> GetLookupItemsFromCollection<T>(IContext context, IEnumerable<T> collection, string display_value_format, string hidden_value_format)
        {
            // A null collection produces no items, and the method then returns an empty array
            // instead of null.
            IEnumerable<LookupItem> lookup_items = collection?.Select(item => new LookupItem
            {
                DisplayValue = ReplaceValueFormatPlaceholders(context, display_value_format, item),
                HiddenValue  = ReplaceValueFormatPlaceholders(context, hidden_value_format, item)
            });

            return lookup_items ?? Array.Empty<LookupItem>();
        }

        private static string ReplaceValueFormatPlaceholders(IContext context, string value_format, object query_object)
        {
            // A null format is treated as empty, so the result is an empty string rather than
            // null.
            string format = value_format ?? "";
            // Group 1 is the text inside the braces; with A = 100 and B = "Cash", the format "{A}
            // - {B}" becomes "100 - Cash", and a placeholder whose value is null becomes empty.
            MatchEvaluator evaluator = (Match match) => { return GetObjectPropertyValueString(context, query_object, match.Groups[1].Value); };
            string result = Regex.Replace(format, @"\{([^\}]+)\}", evaluator, RegexOptions.IgnoreCase);

            return result;
        }

        private static string GetObjectPropertyValueString(IContext context, object input_object, string property_name)
        {
            object property_value = null;

            try
            {
                // The name may be a path split on '/', such as "{X/Y}", for reading nested values.
                var property_reader = new InstancePropertyReader(property_name, new char[] { '/' }, false);

                property_value = property_reader.ReadValue(input_object);
            }
            catch (Exception ex)
            {
                // Read failures are logged and yield null instead of throwing, so one bad
                // placeholder does not abort formatting of the whole list.
                context.Logger.LogWarning(ex, ex.ToString());
            }

            return property_value?.ToString();
        }

        #region Private classes

        /// <summary>
        /// Holds one formatted account so that display and hidden text stay together through
        /// sorting.
        /// </summary>
        private class LookupItem
        {
            public string DisplayValue { get; set; }
            public string HiddenValue { get; set; }
        }

        #endregion
    }
}
