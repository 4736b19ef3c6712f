/*
 * Defines a KFI field built from the whole transaction code list. Each entry's display and hidden
 * text come from format strings containing {Property} placeholders. Browsing either format setting
 * lists TransactionCode's public property names and appends the chosen ones as placeholders.
 * GetFieldValues formats every code into LookupItem pairs and writes them into two index-aligned
 * lists, while ShowBrowseDialog formats only the one code picked in a search form.
 * ReplaceValueFormatPlaceholders expands placeholders by reading each named property through
 * InstancePropertyReader, and FieldReturnsHiddenData reports hidden data only when a hidden format
 * is set.
 */
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.Forms;
using PriraTor.Connectors.FinancialEdgeNxt.Shared;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Collections;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PriraTor.Connectors.FinancialEdgeNxt.Client.Actions
{
    internal class KfiBrowseTransactionCodes : IKfiBrowse
    {
        private const string DISPLAY_AS_LIST = "DisplayAsList";
        private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
        private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";
        private readonly Connector _connector;

        public KfiBrowseTransactionCodes(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers the list checkbox and the two format settings, then hooks
        /// OnBrowseKfiFieldSetting to the format browse buttons; always returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddCheckBoxSetting(DISPLAY_AS_LIST, "Display As List", "Display as drop down list");

            kfi_field_settings.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format",
                "Specify the format to use for the display value returned from the selected item (ie. \"{VendorName}\")");
            kfi_field_settings.AddBrowseSetting(HIDDEN_VALUE_FORMAT, "Hidden Value Format",
                "Specify the format to use for the output value returned from the selected item (ie. \"{VendorId}\")");
            kfi_field_settings.SettingBrowsing += OnBrowseKfiFieldSetting;

            return true;
        }

        /// <summary>
        /// Only the two format settings react. The offered names come from reflection on
        /// TransactionCode, so they track that type's public properties. Each selected name becomes
        /// "{Name}", and the selections are joined with "||" and appended to the current value. For
        /// example, picking Name then TransactionCodeId on an empty value gives
        /// "{Name}||{TransactionCodeId}". A cancel or any exception sets e.Cancel.
        /// </summary>
        private void OnBrowseKfiFieldSetting(object? sender, SettingBrowsingEventArgs e)
        {
            try
            {
                var setting_name = e.CurrentSetting.Id;

                if (setting_name == DISPLAY_VALUE_FORMAT || setting_name == HIDDEN_VALUE_FORMAT)
                {
                    e.Context.Logger.LogInformation("Getting TransactionCode member names");
                    var list_items = typeof(TransactionCode).GetProperties()
                        .Select(member => member.Name)
                        .OrderBy(name => name);

                    if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Transaction Code Properties",
                            "Select a Property", list_items, null, true, out IEnumerable<string>? selected_items, "",
                            e.Context.OwnerWindowHandle) == ActionResult.OK)
                    {
                        var property_strings = selected_items.Select(name => "{" + name + "}");
                        e.NewValue += String.Join("||", property_strings);
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnBrowseKfiFieldSetting Ex: " + ex.Message);
                e.Cancel = true;
            }
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings,
            ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // Hidden data is claimed only when the hidden format is non-empty; a null or empty
            // format counts as absent.
            returns_hidden_data = !String.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);
            return ActionResult.OK;
        }

        public ActionResult GetFieldValues(
            IContext context,
            ISettings connection_settings,
            ISettings kfi_field_settings,
            List<string> display_values,
            List<string> hidden_values)
        {
            try
            {
                using (var client = _connector.CreateAccountsPayableClient(context, connection_settings))
                {
                    context.Logger.LogInformation("Getting transaction codes list");
                    var transaction_codes = CachedLookups.GetTransactionCodes(client);
                    // Both formats are applied to every code. A null collection yields no items,
                    // so both lists end up empty.
                    var lookup_items = GetLookupItemsFromCollection(context, transaction_codes,
                        kfi_field_settings[DISPLAY_VALUE_FORMAT].Value, kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);
                    PopulateFieldValuesWithLookupItems(display_values, hidden_values, lookup_items);
                    return ActionResult.OK;
                }
            }
            catch (Blackbaud.SkyApi.HttpClientException hce) when (hce.StatusCode == 401)
            {
                context.Logger.LogWarning(hce, hce.ToString());
                context.LogUserErrorMessage("GetFieldValues Ex: " + hce.Message);
                return ActionResult.CredentialsFailed;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("GetFieldValues Ex: " + ex.Message);
                return ActionResult.TransactionFailed;
            }
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings,
            ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = kfi_field_settings[DISPLAY_AS_LIST].Checked ? KfiFieldTypes.List : KfiFieldTypes.Text;
            return ActionResult.OK;
        }

        public ActionResult ShowBrowseDialog(
            IContext context,
            ISettings connection_settings,
            ISettings kfi_field_settings,
            List<string> display_values,
            List<string> hidden_values)
        {
            try
            {
                using (var client = _connector.CreateAccountsPayableClient(context, connection_settings))
                {
                    using (var search_form = new TransactionCodeSearch_Form())
                    {
                        // The delegate ignores its search field, filter and maximum-results
                        // arguments and returns the full transaction code list on every call.
                        BaseSearch_Form.SearchDelegate search_function = (search_field, filter_value, max_results) =>
                        {
                            context.Logger.LogInformation("Getting transaction codes");
                            return CachedLookups.GetTransactionCodes(client);
                        };

                        // On OK, both lists are replaced with exactly one entry each, formatted
                        // from the chosen code with the same placeholder rules used for
                        // GetFieldValues.
                        if (search_form.ShowDialog(context, null, context.OwnerWindowHandle, "Search for Transaction Code",
                                search_function, false, null, out var transaction_code) == DialogResult.OK)
                        {
                            display_values.Clear();
                            display_values.Add(ReplaceValueFormatPlaceholders(context,
                                kfi_field_settings[DISPLAY_VALUE_FORMAT].Value, transaction_code));

                            hidden_values.Clear();
                            hidden_values.Add(ReplaceValueFormatPlaceholders(context,
                                kfi_field_settings[HIDDEN_VALUE_FORMAT].Value, transaction_code));

                            return ActionResult.OK;
                        }
                    }

                    // Reached when the dialog closes without OK; the form has already been
                    // disposed by its using block.
                    return ActionResult.Cancelled;
                }
            }
            catch (Exception ex)
            {
                // This method has no separate 401 filter, so every exception, including an HTTP
                // 401, maps to TransactionFailed.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
                return ActionResult.TransactionFailed;
            }
        }

        /// <summary>
        /// Sorts by display text with NaturalComparer, then fills both lists from the same ordered
        /// sequence. As a result, hidden_values[i] always belongs to display_values[i]. Because the
        /// sequence is lazy, each AddRange enumerates it again and reruns the sort and formatting.
        /// </summary>
        private static void PopulateFieldValuesWithLookupItems(List<string> display_values, List<string> hidden_values,
            IEnumerable<LookupItem> lookup_items)
        {
            lookup_items = lookup_items.OrderBy(i => i.DisplayValue, new NaturalComparer());
            display_values.Clear();
            display_values.AddRange(lookup_items.Select(item => item.DisplayValue));

            hidden_values.Clear();
            hidden_values.AddRange(lookup_items.Select(item => item.HiddenValue));
        }

        /// <summary>
        /// Returns a lazy projection, so no placeholders are expanded until the caller enumerates
        /// the result.
        /// </summary>
        private static IEnumerable<LookupItem> GetLookupItemsFromCollection<T>(IContext context, IEnumerable<T>? collection, string display_value_format, string hidden_value_format)
        {
            var lookup_items = collection?.Select(item => new LookupItem
                {
                    DisplayValue = ReplaceValueFormatPlaceholders(context, display_value_format, item),
                    HiddenValue = ReplaceValueFormatPlaceholders(context, hidden_value_format, item)
                })
                ?? [];

            return lookup_items;
        }

        /// <summary>
        /// Replaces each {...} group with the text of the named property and copies text outside
        /// braces unchanged; a null format is treated as "". For example, the format "{Name}
        /// ({TransactionCodeId})" on a code with Name "Fund" and id 5 gives "Fund (5)". A group
        /// runs to the first closing brace, so nested braces are not treated as separate
        /// placeholders.
        /// </summary>
        private static string ReplaceValueFormatPlaceholders(IContext context, string value_format, object? query_object)
        {
            var output_string = value_format ?? "";

            var eval = new MatchEvaluator(match =>
            {
                return GetObjectPropertyValueString(context, query_object, match.Groups[1].Value);
            });

            output_string = Regex.Replace(output_string, "\\{([^\\}]+)\\}", eval, RegexOptions.IgnoreCase);
            return output_string;
        }

        /// <summary>
        /// Reads the named property with InstancePropertyReader, passing '/' as its separator
        /// array. Any exception is logged as a warning and yields null, so one unreadable property
        /// does not fail the whole list.
        /// </summary>
        private static string? GetObjectPropertyValueString(IContext context, object? input_object, string property_name)
        {
            object? property_value = null;

            try
            {
                property_value = new InstancePropertyReader(property_name, new[] { '/' }).ReadValue(input_object);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
            }

            return property_value?.ToString();
        }

        /// <summary>
        /// Holds the formatted display and hidden text for one transaction code so the pair stays
        /// together while sorting.
        /// </summary>
        private class LookupItem
        {
            public string DisplayValue { get; set; }
            public string HiddenValue { get; set; }
        }
    }
}
