/*
 * Supplies a lookup field whose choices are the table values of one invoice custom field, read
 * through the accounts payable API. At design time SettingDefinitions adds a custom field name
 * setting and a drop-down checkbox, and hooks a browse handler that lets the user pick that name
 * from the invoice custom fields returned by CachedLookups. At run time GetFieldValues and
 * ShowBrowseDialog each open their own client, resolve the configured name through
 * ResolveCustomField, and sort the field's table values with NaturalComparer. They then either
 * fill the display list or show a pick list. No hidden values are produced: FieldReturnsHiddenData
 * reports false, and neither method touches hidden_values.
 */
using Blackbaud.SkyApi.AccountsPayable;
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

namespace PriraTor.Connectors.FinancialEdgeNxt.Client.Actions
{
    /// <summary>
    /// Browse table values of an invoice custom field.
    /// </summary>
    internal class KfiBrowseInvoiceCustomFieldValues : IKfiBrowse
    {
        /// <summary>
        /// Setting id for the custom field name. Its value goes through ReplacePlaceholders before
        /// the lookup, so it may contain placeholders.
        /// </summary>
        private const string CUSTOM_FIELD = "CustomField";
        /// <summary>
        /// Checkbox setting id, read only by GetKfiFieldType.
        /// </summary>
        private const string DISPLAY_AS_LIST = "DisplayAsList";

        /// <summary>
        /// Used to create a fresh accounts payable client on each call. Each method disposes its
        /// client through a using declaration.
        /// </summary>
        private readonly Connector _connector;

        public KfiBrowseInvoiceCustomFieldValues(Connector connector)
        {
            this._connector = connector;
        }

        /// <summary>
        /// The browse handler is subscribed here, so the name picker only works on a settings
        /// object that has passed through this method.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            // build custom field setting with browse function
            kfi_field_settings.AddBrowseSetting(CUSTOM_FIELD, "Custom Field", "The custom field to query.");

            // build value format settings
            kfi_field_settings.AddCheckBoxSetting(DISPLAY_AS_LIST, "Display As List", "Display as drop down list", "true", "false", multisetting: false);

            // register for field browse event
            kfi_field_settings.SettingBrowsing += OnBrowseKfiFieldSetting;

            return true;
        }

        /// <summary>
        /// Event handler for showing the custom field selection.
        /// </summary>
        private void OnBrowseKfiFieldSetting(object sender, SettingBrowsingEventArgs e)
        {
            // Any failure while fetching fields or showing the form is logged and cancels the
            // edit, so the setting keeps its previous value.
            try
            {
                // Display custom fields selection when CUSTOM_FIELD is selected
                string? current_setting = e.CurrentSetting.Id;
                // Browsing any other setting, such as the checkbox, falls through with NewValue
                // and Cancel left as they were.
                if (current_setting == CUSTOM_FIELD)
                {
                    using AccountsPayableClient client = this._connector.CreateAccountsPayableClient(e.Context, e.ConnectionSettings);

                    // get list of known custom fields
                    List<string> custom_field_names = CachedLookups.GetInvoiceCustomFields(client)
                        .Select(i => i.Name)
                        .OrderBy(name => name)
                        .ToList();

                    // show custom field selection form
                    if (e.Context.GetService<Sdk.UI.IFormTools>().ShowChooseFromListForm(
                        "Custom Fields", 
                        "", 
                        custom_field_names, 
                        null, 
                        out var selected_custom_field_name, 
                        "",
                        e.Context.OwnerWindowHandle
                        ) == ActionResult.OK)
                    {
                        // use the selected custom field name
                        e.NewValue = selected_custom_field_name;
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

        /// <summary>
        /// Always false, because GetFieldValues fills only display values and leaves hidden_values
        /// untouched.
        /// </summary>
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.OK;
        }

        /// <summary>
        /// Returns true only when a name is configured, it matches a custom field, and that field
        /// is of Table type. After a type mismatch custom_field is still set but the result is
        /// false, so callers must check the return value, not just the out value.
        /// </summary>
        private bool ResolveCustomField(IContext context, ISettings kfi_field_settings, 
            AccountsPayableClient client, out CustomFieldOptions? custom_field)
        {
            custom_field = null;

            // look up the custom field by the configured name
            string? custom_field_name = context.ReplacePlaceholders(kfi_field_settings[CUSTOM_FIELD].Value);
            // A name that is null or empty after placeholder replacement stops here, before any
            // API call.
            if (string.IsNullOrEmpty(custom_field_name))
            {
                context.Logger.LogWarning("Customm Field name is required to browse values.");
                context.LogUserErrorMessage("Customm Field name is required to browse values.");
                return false;
            }

            // located matching allowed values link associated with this custom field
            context.Logger.LogInformation("Getting custom fields");
            // Uses the same CachedLookups call as the browse handler, so a name picked at design
            // time is looked up in the same list.
            var custom_fields = CachedLookups.GetInvoiceCustomFields(client);
            // Matching ignores case under the current culture, so a configured "region" finds a
            // field named "Region". If two fields differ only in case, the first one in the list
            // wins.
            custom_field = custom_fields
                .FirstOrDefault(i => string.Equals(i.Name, custom_field_name, StringComparison.CurrentCultureIgnoreCase));
            if (custom_field == null)
            {
                context.Logger.LogWarning($"Could not find Custom Field '{custom_field_name}'.");
                context.LogUserErrorMessage($"Could not find Custom Field '{custom_field_name}'.");
                return false;
            }
            // Only Table-type fields carry the TableValues list read by the callers.
            if(custom_field.Type != CustomFieldOptionsType.Table)
            {
                context.Logger.LogWarning($"Custom Field does not support table values. Type={custom_field.Type}");
                context.LogUserErrorMessage($"Custom Field does not support table values. Type={custom_field.Type}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The client, the lookup and the sort all happen on every call, inside the try. Any
        /// exception therefore becomes a logged Fail or CannotConnect result, never an escaped
        /// throw.
        /// </summary>
        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string>? hidden_values)
        {
            try
            {
                using AccountsPayableClient client = this._connector.CreateAccountsPayableClient(context, connection_settings);

                // resolve custom field by configured name
                if (!ResolveCustomField(context, kfi_field_settings, 
                    client, out var custom_field) || 
                    custom_field == null)
                {
                    return ActionResult.Fail;
                }

                // get list of Custom Field's values
                context.Logger.LogInformation("Getting custom field values list");
                // If TableValues is null the null-conditional yields a null array, which the check
                // below handles.
                string[]? lookup_items = custom_field.TableValues?.OrderBy(value => value, new NaturalComparer()).ToArray();

                // set the lists that KFI will use in the field's KFI control
                display_values.Clear();
                // A null or empty value list still clears display_values and returns OK, so the
                // control shows an empty list rather than an error.
                if (lookup_items != null && lookup_items.Any())
                {
                    display_values.AddRange(lookup_items);
                }

                return ActionResult.OK;
            }
            catch (Blackbaud.SkyApi.HttpClientException ex) when (ex.StatusCode == 401)
            {
                // A 401 from the API maps to CannotConnect. Every other exception maps to Fail.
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
            // Checked gives a single-select drop-down list filled by GetFieldValues. Unchecked
            // gives a single edit box.
            field_type = kfi_field_settings[DISPLAY_AS_LIST].Checked ? KfiFieldTypes.ListSingleSelect : KfiFieldTypes.SingleEdit;
            return ActionResult.OK;
        }

        /// <summary>
        /// Shows the field's sorted table values in a pick list, returning one chosen value or
        /// Cancel.
        /// </summary>
        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string>? hidden_values)
        {
            try
            {
                using AccountsPayableClient client = this._connector.CreateAccountsPayableClient(context, connection_settings);

                // resolve custom field by configured name
                if (!ResolveCustomField(context, kfi_field_settings,
                        client, out var custom_field) ||
                        custom_field == null)
                {
                    return ActionResult.Fail;
                }

                // get list of Custom Field's values
                context.Logger.LogInformation("Getting custom field values list");
                // A null TableValues becomes an empty list, so the form still opens with nothing
                // to choose.
                List<string> custom_field_values = custom_field.TableValues?.OrderBy(value => value, new NaturalComparer()).ToList() 
                    ?? new List<string>();
                // choose from list option
                string? select_value = display_values.FirstOrDefault();
                // The first current display value, if any, is preselected. The same variable
                // receives the chosen value through the out parameter.
                if (context.GetService<Sdk.UI.IFormTools>().ShowChooseFromListForm(
                    $"{custom_field.Name} Values", 
                    "", 
                    custom_field_values, 
                    select_value, 
                    out select_value,
                    null,    
                    context.OwnerWindowHandle
                    ) == ActionResult.OK)
                {
                    // return format of values resulting from selection
                    display_values.Clear();
                    // On OK the display list is replaced by exactly one entry, the chosen value.
                    display_values.Add(select_value);
                    return ActionResult.OK;
                }
                // user cancelled
                return ActionResult.Cancel;
            }
            catch (Blackbaud.SkyApi.HttpClientException ex) when (ex.StatusCode == 401)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
                return ActionResult.CannotConnect;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
                return ActionResult.Fail;
            }
        }

        private class LookupItem
        {
            public string? DisplayValue { get; set; }
            public string? HiddenValue { get; set; }
        }
    }
}
