using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.Forms;
using PriraTor.Connectors.FinancialEdgeNxt.Shared;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Collections;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.FinancialEdgeNxt.Client.Actions
{
    /// <summary>
    /// Browse invoice custom fields.
    /// </summary>
    internal class KfiBrowseInvoiceCustomFields : IKfiBrowse
    {
        private const string DISPLAY_AS_LIST = "DisplayAsList";
        private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
        private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";

        private readonly Connector _connector;

        public KfiBrowseInvoiceCustomFields(Connector connector)
        {
            this._connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            // build value format settings
            kfi_field_settings.AddCheckBoxSetting(DISPLAY_AS_LIST,      "Display As List", "Display as drop down list", "true", "false", multisetting: false);
            kfi_field_settings.AddBrowseSetting(DISPLAY_VALUE_FORMAT,   "Display Value Format", "Specify the format to use for the display value returned from the selected item (ie. \"{VendorName}\")");
            kfi_field_settings.AddBrowseSetting(HIDDEN_VALUE_FORMAT,    "Hidden Value Format", "Specify the format to use for the output value returned from the selected item (ie. \"{VendorId}\")");

            // register for field browse event
            kfi_field_settings.SettingBrowsing += OnBrowseKfiFieldSetting;

            return true;
        }

        /// <summary>
        /// Event handler for showing the custom field property selection.
        /// </summary>
        private void OnBrowseKfiFieldSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                // Display custom fields selection when DISPLAY_VALUE_FORMAT or HIDDEN_VALUE_FORMAT is selected
                string? current_setting = e.CurrentSetting.Id;
                // Other settings fall through untouched, and the browse goes ahead with no dialog.
                if(current_setting == DISPLAY_VALUE_FORMAT || current_setting == HIDDEN_VALUE_FORMAT)
                {
                    // get custom field member names
                    e.Context.Logger.LogInformation("Getting CustomFieldOptions member names");
                    // The choices are the property names of CustomFieldOptions, in alphabetical
                    // order. These are the names that can be used as "{...}" tokens in a format.
                    IOrderedEnumerable<string> custom_field_member_names =
                        typeof(CustomFieldOptions).GetProperties().Select(member => member.Name).OrderBy(name => name);

                    // show custom field member selection dialog
                    if (e.Context.GetService<Sdk.UI.IFormTools>().ShowChooseFromListForm(
                        "Custom Field Properties", 
                        "Select a Property",
                        custom_field_member_names,
                        // SubItems
                        null,
                        true,
                        out IEnumerable<string>? selected_items,
                        // DefaultValue
                        "",
                        e.Context.OwnerWindowHandle
                        ) == ActionResult.OK)
                    {
                        // add custom fields selection to the value format
                        IEnumerable<string>? selected_item_values = selected_items?.Select(name => "{" + name + "}");
                        // Each chosen property becomes a "{Name}" token, joined with "||" and
                        // appended to whatever the setting already holds, so picking VendorId and
                        // Name gives "{VendorId}||{Name}". If selected_items is null, string.Join
                        // throws and the catch cancels the edit.
                        e.NewValue += string.Join("||", selected_item_values);
                    }
                    else
                    {
                        // user cancelled or we failed: user can't save setting
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnBrowseKfiFieldSetting Ex: " + ex.Message);

                // user can't save setting
                e.Cancel = true;
            }
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // The field returns hidden data only when a hidden value format has been configured;
            // an empty format means the display value alone is stored.
            returns_hidden_data = !string.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);
            return ActionResult.OK;
        }

        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string>? hidden_values)
        {
            try
            {
                using AccountsPayableClient client = this._connector.CreateAccountsPayableClient(context, connection_settings);

                // get list of custom fields
                context.Logger.LogInformation("Getting custom fields list");
                // The field list comes from CachedLookups, so repeated calls can reuse earlier
                // results instead of querying the service again.
                var custom_fields = CachedLookups.GetInvoiceCustomFields(client);

                // build a form of each custom field entry for use in the KFI control
                IEnumerable<LookupItem> lookup_items = GetLookupItemsFromCollection(context,
                    custom_fields,
                    kfi_field_settings[DISPLAY_VALUE_FORMAT].Value,
                    kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);

                // set the lists that KFI will use in the field's KFI control
                PopulateFieldValuesWithLookupItems(display_values, hidden_values, lookup_items);

                return ActionResult.OK;
            }
            catch (Blackbaud.SkyApi.HttpClientException ex) when (ex.StatusCode == 401)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("GetFieldValues Ex: " + ex.Message);
                return ActionResult.CannotConnect;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("GetFieldValues Ex: " + ex.Message);
                return ActionResult.Fail;
            }
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = kfi_field_settings[DISPLAY_AS_LIST].Checked ? KfiFieldTypes.ListSingleSelect : KfiFieldTypes.SingleEdit;
            return ActionResult.OK;
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string>? hidden_values)
        {
            try
            {
                using AccountsPayableClient client = this._connector.CreateAccountsPayableClient(context, connection_settings);
                // create instance of search form
                using (CustomFieldSearch_Form search_form = new CustomFieldSearch_Form())
                {
                    // provide custom field search function
                    BaseSearch_Form.SearchDelegate search_function = (string search_field, string filter_value, int max_results) =>
                    {
                        context.Logger.LogInformation("Getting custom fields");
                        // The search text and result limit are ignored, and every custom field is
                        // returned for the form to work with.
                        return CachedLookups.GetInvoiceCustomFields(client);
                    };

                    // show form with above search function
                    if (search_form.ShowDialog(context,
                        null,
                        context.OwnerWindowHandle,
                        "Search for Custom Fields",
                        search_function,
                        false,
                        null,
                        out CustomFieldOptions? custom_field) == System.Windows.Forms.DialogResult.OK)
                    {
                        // return format of values resulting from selection
                        display_values.Clear();
                        // Both formats are applied to the single chosen field, so the display list
                        // (and the hidden list, when given) ends up with exactly one entry.
                        display_values.Add(ReplaceValueFormatPlaceholders(context, kfi_field_settings[DISPLAY_VALUE_FORMAT].Value, custom_field));
                        hidden_values?.Clear();
                        hidden_values?.Add(ReplaceValueFormatPlaceholders(context, kfi_field_settings[HIDDEN_VALUE_FORMAT].Value, custom_field));
                        return ActionResult.OK;
                    }
                }
                // user cancelled
                return ActionResult.Cancel;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
                return ActionResult.Fail;
            }
        }

        /// <summary>
        /// Populates the value lists used by the lookup field's KFI control.
        /// Note that the two lists must be of equal size and correspond to the same item at a given index.
        /// </summary>
        private static void PopulateFieldValuesWithLookupItems(List<string> display_values, List<string>? hidden_values, System.Collections.Generic.IEnumerable<LookupItem> lookup_items)
        {
            // sort items by display value using natural sort order
            lookup_items = lookup_items.OrderBy(i => i.DisplayValue, new NaturalComparer());

            display_values.Clear();
            display_values.AddRange(lookup_items.Select(item => item.DisplayValue));

            // hidden_values may be null when the field returns no hidden data, and is then
            // left untouched.
            hidden_values?.Clear();
            hidden_values?.AddRange(lookup_items.Select(item => item.HiddenValue));
        }

        /// <summary>
        /// Converts collection items into lookup values.
        /// </summary>
        private static IEnumerable<LookupItem> GetLookupItemsFromCollection<T>(
            IContext context,
            IEnumerable<T>? collection,
            string? display_value_format, 
            string? hidden_value_format)
        {
            // A null collection yields an empty sequence, so the caller clears both lists and
            // leaves them empty rather than failing.
            return collection?.Select(item => 
            new LookupItem
            {
                DisplayValue = ReplaceValueFormatPlaceholders(context, display_value_format, item),
                HiddenValue = ReplaceValueFormatPlaceholders(context, hidden_value_format, item)
            }) ?? Array.Empty<LookupItem>();
        }

        /// <summary>
        /// Every "{...}" token in the format is swapped for the matching property value of the
        /// item; text outside the braces is kept as is. A null format gives an empty string.
        /// </summary>
        private static string ReplaceValueFormatPlaceholders(IContext context, string? value_format, object? query_object) 
        {
            // create value outputs from each returned item and configured format
            value_format ??= "";

            // replace each format token with it's matching property value from
            // query result item
            return Regex.Replace(value_format, @"\{([^\}]+)\}", 
                match => GetObjectPropertyValueString(context, query_object, match.Groups[1].Value), 
                RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Gets the value of known property names requestable from Connector. This can include a slash-delimited list of sub properties.
        /// </summary>
        /// <param name="input_object">Object instance.</param>
        /// <param name="property_name">Name of Object property.</param>
        /// <returns>Value of property.</returns>
        private static string? GetObjectPropertyValueString(IContext context, object? input_object, string property_name)
        {
            try
            {
                // The token may be a slash-delimited path, such as "A/B", that reads property B of
                // property A. A lookup that fails is logged and the token becomes empty text
                // instead of aborting the whole list.
                var value = new InstancePropertyReader(property_name, new char[] { '/' }, false).ReadValue(input_object);
                return value?.ToString();
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
            }
            return null;
        }

        private class LookupItem
        {
            public string? DisplayValue { get; set; }
            public string? HiddenValue { get; set; }
        }
    }
}
