/*
 * Offers a key-field browse action that lets a user pick a vendor address from the Accounts
 * Payable API and turns each address into a display string and a hidden string. Field settings
 * pick list or browse mode, hold two format templates with {Property} placeholders, and hold a
 * vendor id. GetFieldValues parses the vendor id, loads that vendor's addresses through a session
 * cache filled on first use, formats each address with the templates and sorts the results by
 * display value. ShowBrowseDialog instead opens a search form whose callback treats the typed text
 * as a vendor id and fetches addresses directly. Both paths format through
 * ReplaceValueFormatPlaceholders, which swaps each {Name} for the value read from the address by
 * property path.
 */
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.Forms;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PriraTor.Connectors.FinancialEdgeNxt.Client.Actions
{
    /// <summary>
    /// Implements the browse contract for a key-field whose values come from one vendor's
    /// addresses; the SDK calls its methods with the field settings defined in SettingDefinitions.
    /// </summary>
    internal class KfiBrowseAddresses : Sdk.Client.Actions.IKfiBrowse, Sdk.Client.IActionProvider
    {
        /// <summary>
        /// These ids are the keys used both to define the settings and to read them back in every
        /// later action, so they must stay in step.
        /// </summary>
        private const string DISPLAY_AS_LIST = "DisplayAsList";
        private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
        private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";
        private const string VENDOR_ID = "VendorId";

        /// <summary>
        /// Used to create a fresh Accounts Payable client for each fetch.
        /// </summary>
        private readonly Connector _connector;

        public KfiBrowseAddresses(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(Sdk.Client.IContext context, Sdk.Client.ISettings kfi_field_settings)
        {
            // Add Kfi field settings.
            kfi_field_settings.AddCheckBoxSetting(DISPLAY_AS_LIST, "Display As List", "Display as drop down list", "true", "false");
            // The value is a template such as "{Name}", filled in per address by
            // ReplaceValueFormatPlaceholders; the browse handler below helps build it.
            kfi_field_settings.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", "Specify the format to use for the display value returned from the selected item (ie. \"{VendorName}\")", Sdk.Client.ConnectorBrowseButtons.None, Sdk.Client.ConnectorEditModes.ReadWrite, "");
            kfi_field_settings.AddBrowseSetting(HIDDEN_VALUE_FORMAT, "Hidden Value Format", "Specify the format to use for the output value returned from the selected item (ie. \"{VendorId}\")", Sdk.Client.ConnectorBrowseButtons.None, Sdk.Client.ConnectorEditModes.ReadWrite, "");
            kfi_field_settings.AddTextSetting(VENDOR_ID, "Vendor Id", "Specify the Vendor Id to search for its Addresses", Sdk.Client.ConnectorTextBoxValidations.None);

            // setting browse dialog
            kfi_field_settings.SettingBrowsing += OnBrowseKfiFieldSetting;

            // Indicate action has completed successfully.
            return true;
        }

        /// <summary>
        /// Runs for any setting's browse button, but acts only on the two format settings; other
        /// ids leave the event untouched.
        /// </summary>
        private void OnBrowseKfiFieldSetting(object sender, Sdk.Client.SettingBrowsingEventArgs e)
        {
            try
            {
                string id = e.CurrentSetting.Id;

                if (id == DISPLAY_VALUE_FORMAT || id == HIDDEN_VALUE_FORMAT)
                {
                    // list vendor address properties
                    e.Context.Logger.LogInformation("Getting VendorAddress member names");
                    // The chooser offers only top-level VendorAddress property names, sorted
                    // alphabetically, although the property reader also accepts '/'-separated
                    // paths typed by hand.
                    var list_select = from member in typeof(VendorAddress).GetProperties()
                                      select member.Name into name
                                      orderby name
                                      select name;

                    // prompt user to select a field
                    if (e.Context.GetService<Sdk.UI.IFormTools>().ShowChooseFromListForm("Vendor Address Properties", "Select a Property", list_select, null, true, out var chosen_selection, "", e.Context.OwnerWindowHandle) == Sdk.Client.ActionResult.Success)
                    {
                        // Each chosen name becomes a placeholder, e.g. "City" becomes "{City}".
                        var new_selection = from name in chosen_selection select $"{{{name}}}";
                        // Picks are joined with "||" and appended to whatever the setting already
                        // held, so choosing City and State on an empty value gives
                        // "{City}||{State}".
                        e.NewValue += string.Join("||", new_selection);
                    }
                    else
                    {
                        // Any chooser result other than Success marks the browse as cancelled.
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and shown to the user and the browse is cancelled, so no
                // exception leaves the event handler.
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage($"OnBrowseKfiFieldSetting Ex: {ex.Message}");
                e.Cancel = true;
            }
        }

        public Sdk.Client.ActionResult FieldReturnsHiddenData(Sdk.Client.IContext context, Sdk.Client.ISettings connection_settings, Sdk.Client.ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // The field reports hidden data only when a hidden format has been entered; an empty
            // template means no hidden value is produced.
            returns_hidden_data = !string.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);
            return Sdk.Client.ActionResult.Success;
        }

        public Sdk.Client.ActionResult GetFieldValues(Sdk.Client.IContext context, Sdk.Client.ISettings connection_settings, Sdk.Client.ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                // List all Addresses
                context.Logger.LogInformation("Getting Address numbers list");

                // Placeholders in the vendor id are resolved from the context before parsing, so
                // the id can come from other fields; "42" parses, "abc" or an empty value ends the
                // action with Failure.
                string vendor_id_str = context.ReplacePlaceholders(kfi_field_settings[VENDOR_ID].Value);
                if (!int.TryParse(vendor_id_str, out int vendor_id))
                {
                    context.Logger.LogWarning($"{vendor_id_str} is not a valid Vendor Id");
                    context.LogUserErrorMessage($"{vendor_id_str} is not a valid Vendor Id");
                    return Sdk.Client.ActionResult.Failure;
                }
                // Reuses addresses cached on the client session for this vendor, fetching them
                // only on the first call.
                var address_list = GetAddressesListCached(context, connection_settings, vendor_id);

                // generate lookup items for response.
                var items = GetLookupItemsFromCollection(context, address_list, kfi_field_settings[DISPLAY_VALUE_FORMAT].Value, kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);

                // populate display and hidden value lists
                PopulateFieldValuesWithLookupItems(display_values, hidden_values, items);

                // Indicate action has completed successfully.
                return Sdk.Client.ActionResult.Success;
            }
            catch (Blackbaud.SkyApi.HttpClientException ex) when (ex.StatusCode == 401)
            {
                // A 401 from the API returns Retry rather than Failure, letting the caller try
                // again, for example after signing in anew.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"GetFieldValues Ex: {ex.Message}");
                return Sdk.Client.ActionResult.Retry;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"GetFieldValues Ex: {ex.Message}");
                return Sdk.Client.ActionResult.Failure;
            }
        }

        public Sdk.Client.ActionResult GetKfiFieldType(Sdk.Client.IContext context, Sdk.Client.ISettings connection_settings, Sdk.Client.ISettings kfi_field_settings, out Sdk.Client.Actions.KfiFieldTypes field_type)
        {
            // The checked box chooses a drop-down list; otherwise the field is a plain browse
            // field.
            field_type = kfi_field_settings[DISPLAY_AS_LIST].Checked ? Sdk.Client.Actions.KfiFieldTypes.Browse_DropDownList : Sdk.Client.Actions.KfiFieldTypes.Browse;
            return Sdk.Client.ActionResult.Success;
        }

        public Sdk.Client.ActionResult ShowBrowseDialog(Sdk.Client.IContext context, Sdk.Client.ISettings connection_settings, Sdk.Client.ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                // The using block disposes the form once the dialog returns.
                using (AddressSearch_Form search_form = new())
                {
                    // define callback for search form
                    BaseSearch_Form.SearchDelegate search_dlg = (search_field, filter_value, max_results) =>
                    {
                        // The search-field argument is ignored; only the filter text is used, and
                        // it is read as a vendor id.
                        context.Logger.LogInformation($"Searching Addresses: FilterText='{filter_value}'");

                        // do search
                        return SearchAddresses(context, connection_settings, filter_value, max_results);
                    };

                    // On OK the single selected address is formatted with the same two templates,
                    // and each list is replaced by one entry.
                    if (search_form.ShowDialog<Blackbaud.SkyApi.AccountsPayable.VendorAddress>(context, null, context.OwnerWindowHandle, "Search for Address", search_dlg, false, null, out var selected_item) == DialogResult.OK)
                    {
                        // update field values
                        display_values.Clear();
                        display_values.Add(ReplaceValueFormatPlaceholders(context, kfi_field_settings[DISPLAY_VALUE_FORMAT].Value, selected_item));

                        hidden_values.Clear();
                        hidden_values.Add(ReplaceValueFormatPlaceholders(context, kfi_field_settings[HIDDEN_VALUE_FORMAT].Value, selected_item));

                        return Sdk.Client.ActionResult.Success;
                    }

                    // Closing the dialog without OK returns DoNotProceed and leaves both lists
                    // unchanged.
                    return Sdk.Client.ActionResult.DoNotProceed;
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"ShowBrowseDialog Ex: {ex.Message}");
                return Sdk.Client.ActionResult.Failure;
            }
        }

        /// <summary>
        /// Fills both lists from one sorted sequence, so entry i of display_values pairs with entry
        /// i of hidden_values.
        /// </summary>
        private static void PopulateFieldValuesWithLookupItems(List<string> display_values, List<string> hidden_values, IEnumerable<LookupItem> lookup_items)
        {
            // order by display value
            lookup_items = lookup_items
                .OrderBy(i => i.DisplayValue, new PriraTor.Connectors.Shared.Core.Collections.NaturalComparer());

            // clear field value collections
            display_values.Clear();
            // The sorted sequence is lazy and is enumerated once for each list; the sort is
            // stable, so equal display values keep the same order both times and the pairing
            // holds.
            display_values.AddRange(from item in lookup_items select item.DisplayValue);

            hidden_values.Clear();
            hidden_values.AddRange(from item in lookup_items select item.HiddenValue);
        }

        /// <summary>
        /// Cache key is "Addresses" plus the vendor id, e.g. "Addresses42" for vendor 42, so each
        /// vendor gets its own entry on the session cache.
        /// </summary>
        private IEnumerable<Blackbaud.SkyApi.AccountsPayable.VendorAddress> GetAddressesListCached(Sdk.Client.IContext context, Sdk.Client.ISettings connection_settings, int vendor_id)
        {
            try
            {
                using (var client = _connector.CreateAccountsPayableClient(context, connection_settings))
                {
                    // cache all addresses of the vendor
                    if (!client.Session.Cache.Contains($"Addresses{vendor_id}"))
                    {
                        var cache = new Connectors.Shared.Core.Cache.MemoryCache<Blackbaud.SkyApi.AccountsPayable.VendorAddress>()
                        {
                            Items = CollectionUtil.GetAll((offset, limit) =>
                            {
                                // The offset and limit are not passed to the request; each call
                                // fetches the vendor's address list and reports its count and
                                // results.
                                var response = client.ListVendorAddressesSingleVendorAsync(vendor_id).GetAwaiter().GetResult();
                                return new PageResult<VendorAddress>(response.Count, response.Results);
                            }).ToList()
                        };

                        // Stored before reading back, so the read below always finds the entry
                        // whether it was just built or already present.
                        client.Session.Cache.Add($"Addresses{vendor_id}", cache);
                    }

                    return client.Session.Cache.GetItems<Blackbaud.SkyApi.AccountsPayable.VendorAddress>($"Addresses{vendor_id}");
                }
            }
            catch (AggregateException e)
            {
                // Flattens nested task exceptions and rethrows the first inner one, so callers see
                // the underlying API error and the 401 filter in GetFieldValues can match it.
                throw e.Flatten().InnerException;
            }
        }


        /// <summary>
        /// Search callback for the dialog: the filter text must parse as an integer vendor id,
        /// otherwise an ArgumentException is thrown into the search form.
        /// </summary>
        private IEnumerable<Blackbaud.SkyApi.AccountsPayable.VendorAddress> SearchAddresses(Sdk.Client.IContext context, Sdk.Client.ISettings connection_settings, string search_text, int max_results)
        {
            if (!int.TryParse(search_text, out int vendor_id))
            {
                throw new ArgumentException($"{search_text} is not a valid Vendor Id");
            }

            using (var client = _connector.CreateAccountsPayableClient(context, connection_settings))
            {
                // The max_results limit is handed to GetAll; the vendor's cached addresses are not
                // used here.
                return CollectionUtil.GetAll((offset, limit) =>
                {
                    var response = client.ListVendorAddressesSingleVendorAsync(vendor_id).GetAwaiter().GetResult();
                    return new PageResult<VendorAddress>(response.Count, response.Results);
                }, max_results);
            }
        }

        /// <summary>
        /// A null collection yields an empty sequence instead of null, so callers can enumerate
        /// without a check.
        /// </summary>
        private static IEnumerable<LookupItem> GetLookupItemsFromCollection<T>(Sdk.Client.IContext context, IEnumerable<T>? collection, string? display_value_format, string? hidden_value_format)
        {
            IEnumerable<LookupItem> lookup_items = collection?
                .Select(item => new LookupItem
                {
                    DisplayValue = ReplaceValueFormatPlaceholders(context, display_value_format, item),
                    HiddenValue = ReplaceValueFormatPlaceholders(context, hidden_value_format, item)
                });

            return lookup_items ?? Array.Empty<LookupItem>();
        }
        private static string ReplaceValueFormatPlaceholders(Sdk.Client.IContext context, string? value_format, object query_object)
        {
            value_format ??= "";
            // Group 1 of each match is the text between braces, passed as the property path for
            // the current object.
            var evaluator = new MatchEvaluator(match => GetObjectPropertyValueString(context, query_object, match.Groups[1].Value));

            // Replaces every brace-enclosed run without a closing brace, e.g. "{Name} ({Id})" with
            // Name "Main" and Id 5 becomes "Main (5)"; a null template was turned into "" above.
            return Regex.Replace(value_format, @"\{([^\}]+)\}", evaluator, RegexOptions.IgnoreCase);
        }

        private static string? GetObjectPropertyValueString(Sdk.Client.IContext context, object input_object, string property_name)
        {
            object? property_value = null;

            try
            {
                // '/' separates nested property steps, so a placeholder like "{A/B}" reads
                // property B of property A.
                property_value = new Connectors.Shared.Core.InstancePropertyReader(property_name, new char[] { '/' }, false).ReadValue(input_object);
            }
            catch (Exception ex)
            {
                // A property that can't be read is logged as a warning and yields null instead of
                // failing the whole format.
                context.Logger.LogWarning(ex, ex.ToString());
            }

            return property_value?.ToString();
        }

        /// <summary>
        /// Pairs the formatted display and hidden strings for one address so they can be sorted
        /// together.
        /// </summary>
        private class LookupItem
        {
            public string DisplayValue { get; set; }
            public string HiddenValue { get; set; }
        }
    }
}
