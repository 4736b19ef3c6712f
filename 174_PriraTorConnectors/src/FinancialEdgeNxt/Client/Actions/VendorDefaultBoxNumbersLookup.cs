/*
 * Supplies a grid-view lookup field that fetches a vendor's 1099 default box numbers from the
 * accounts payable API. Each box number is turned into a display string and a hidden string using
 * user-defined formats with {Property} placeholders. SettingDefinitions registers four settings
 * and hooks a browse handler that appends placeholders for VendorDefaultBoxNumber properties to
 * the format settings. GetFieldValues reads those settings, calls the API, optionally narrows the
 * result to one position, and formats each entry. Placeholders are resolved through
 * InstancePropertyReader, with '/' separating nested property names.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using Blackbaud.SkyApi;
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt.Client.Actions
{
    /// <summary>
    /// Simple lookup connector for querying the FinancialEdge API for a vendorId's default box numbers
    /// </summary>
    internal class VendorDefaultBoxNumbersLookup : IKfiBrowse, IActionProvider
    {
        /// <summary>
        /// Setting ids, shared between where the settings are registered and where their values are
        /// read.
        /// </summary>
        private const string VENDOR_ID = "VendorId";
        private const string SELECT_ITEM = "SelectItem";
        private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
        private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";

        private readonly Connector _connector;

        public VendorDefaultBoxNumbersLookup(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Field action setting definitions
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddTextSetting(VENDOR_ID, "Vendor Id", "Id of the vendor to query for 1099 info");
            kfi_field_settings.AddTextSetting(SELECT_ITEM, "Select Item", "Select default box number at position (e.g. 1 for the first entry)");
            // The default display format shows Number, State and Percent; the output format
            // defaults to empty, which FieldReturnsHiddenData treats as no hidden data.
            kfi_field_settings.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", "Specify the format to use for the display value returned from the selected item (ie. \"{Number}\")", value: "{Number} - {State} - {Percent}");
            kfi_field_settings.AddBrowseSetting(HIDDEN_VALUE_FORMAT, "Output Value Format", "Specify the format to use for the output value returned from the selected item (ie. \"{Number}\")", value: "");
            kfi_field_settings.SettingBrowsing += OnSettingBrowsing;

            return true;
        }

        /// <summary>
        /// Event handler for when the value in a setting grid value format cell is edited
        /// </summary>
        private void OnSettingBrowsing(object? sender, SettingBrowsingEventArgs e)
        {
            try
            {
                // Only the two format settings react to browsing; browsing any other setting does
                // nothing here.
                var setting_id = e.CurrentSetting.Id;

                if (setting_id == DISPLAY_VALUE_FORMAT || setting_id == HIDDEN_VALUE_FORMAT)
                {
                    // Offers the public property names of VendorDefaultBoxNumber, which are the
                    // names the placeholder resolver can read.
                    var property_names = typeof(VendorDefaultBoxNumber).GetProperties().Select(p => p.Name).ToArray();

                    if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Box Number Properties", "", property_names, null, true, out var selections, null, e.Context.OwnerWindowHandle) == ActionResult.Success)
                    {
                        var placeholders = selections.Select(n => "{" + n + "}");
                        // Each selected name is wrapped in braces and appended, space-separated,
                        // to e.NewValue; selecting Number and State appends "{Number} {State}".
                        e.NewValue += string.Join(" ", placeholders);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a failed browse leaves the setting value
                // as it was.
                e.Context.Logger.LogWarning(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Returns true if an output value format has been set
        /// </summary>
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // With the default empty output format this reports false.
            returns_hidden_data = !string.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);

            return ActionResult.Success;
        }

        /// <summary>
        /// This connector only supports GridView lookups
        /// </summary>
        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.GridView;

            return ActionResult.Success;
        }

        /// <summary>
        /// Returns a list of default box number lists from the FinancialEdge API
        /// </summary>
        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                // The vendor id setting can hold placeholders, which are resolved from the context
                // first; the result must parse as an int.
                var vendor_id_string = context.ReplacePlaceholders(kfi_field_settings[VENDOR_ID].Value);
                // 0 is the fallback; zero or a negative value keeps every box number.
                var select_item = kfi_field_settings[SELECT_ITEM].ValueAsInt32(0);
                var display_value_format = kfi_field_settings[DISPLAY_VALUE_FORMAT].Value;
                var hidden_value_format = kfi_field_settings[HIDDEN_VALUE_FORMAT].Value;

                if (string.IsNullOrEmpty(vendor_id_string) || !int.TryParse(vendor_id_string, out var vendor_id))
                {
                    context.Logger.LogWarning("A valid Vendor ID is required to lookup memberships");
                    context.LogUserErrorMessage("A valid Vendor ID is required to lookup memberships");
                    return ActionResult.Failure;
                }

                using var client = _connector.CreateAccountsPayableClient(context, connection_settings);

                context.Logger.LogInformation($"Getting Alias Types list");

                // Runs the async API call on the thread pool and blocks until it finishes, because
                // this interface method is synchronous.
                var vendor_informtion = Task.Run(() => client.Get1099InfoSingleVendorAsync(vendor_id)).GetAwaiter().GetResult();

                context.Logger.LogInformation($"Lookup returned {vendor_informtion.DefaultBoxNumbers?.Count ?? 0} results");

                // The lists are cleared only after validation and the API call succeed; on earlier
                // failures the caller's lists are left untouched.
                display_values.Clear();
                hidden_values.Clear();

                if (vendor_informtion.DefaultBoxNumbers != null)
                {
                    var box_numbers = vendor_informtion.DefaultBoxNumbers;

                    // Positions are 1-based. With entries [A, B, C] and select_item 2,
                    // Skip(1).Take(1) yields [B]. A position past the end yields an empty list and
                    // still returns Success with no values.
                    if (select_item > 0)
                    {
                        box_numbers = box_numbers.Skip(select_item - 1).Take(1).ToList();
                    }

                    foreach (var numbers in box_numbers)
                    {
                        display_values.Add(ReplaceValueFormatPlaceholders(context, display_value_format, numbers));
                        // A hidden value is added for every display value, even when the output
                        // format is empty, so the two lists stay the same length.
                        hidden_values.Add(ReplaceValueFormatPlaceholders(context, hidden_value_format, numbers));
                    }
                }

                return ActionResult.Success;
            }
            catch (HttpClientException ex) when (ex.StatusCode == 401)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("GetFieldValues Ex: " + ex.Message);
                return ActionResult.AccessDenied;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// This connector does not support ShowBrowseDialog
        /// </summary>
        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Replaces {PropertyName} with the value of the named property on query_object (supports {Property1/Property2} for nested properties)
        /// </summary>
        private static string ReplaceValueFormatPlaceholders(IContext context, string? value_format, object? query_object)
        {
            // A null format is treated as empty, which produces an empty string.
            var result = value_format ?? "";

            MatchEvaluator match_evaluator = (Match match) =>
            {
                return GetObjectPropertyValueString(context, query_object, match.Groups[1].Value);
            };

            // Each "{...}" holding at least one non-brace character is replaced by the value of
            // the property path inside it. For example, "{Number} - {State}" with Number 7 and
            // State "NY" becomes "7 - NY".
            return Regex.Replace(result, @"\{([^\}]+)\}", match_evaluator, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Returns string representation of the named property (supports / to separate nested properties)
        /// </summary>
        private static string? GetObjectPropertyValueString(IContext context, object? input_object, string property_name)
        {
            object? value = null;

            try
            {
                // If the read fails, the exception is logged and value stays null, so the method
                // returns null for that placeholder.
                value = new InstancePropertyReader(property_name, ['/'], false).ReadValue(input_object);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
            }

            return value?.ToString();
        }
    }
}
