/*
 * Provides a lookup field over Financial Edge NXT accounts payable invoices. SettingDefinitions
 * registers four settings and a browse handler that lets users pick grid columns and property
 * placeholders. GetKfiFieldType picks drop-down or search mode from the checkbox setting.
 * GetFieldValues loads every invoice once into the session cache and formats each one.
 * ShowBrowseDialog runs a modal search that pages through invoices filtered by record id. Both
 * paths turn an InvoiceSummary into text through ReplaceValueFormatPlaceholders, which swaps each
 * {Property} token for that property's value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Blackbaud.SkyApi;
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.Forms;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core.Collections;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt.Client.Actions
{
    class KfiBrowseInvoices : IKfiBrowse
    {
        /// <summary>
        /// Each later call uses the stored connector to create a new accounts payable client, which
        /// that call disposes when it finishes.
        /// </summary>
        public KfiBrowseInvoices(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Each call subscribes OnBrowseKfiFieldSetting to the given settings object again, so
        /// calling it twice on one instance adds a second handler.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddCheckBoxSetting(DISPLAY_AS_LIST, "Display As List", "Display as drop down list", "true", "false", false);

            kfi_field_settings.AddBrowseSetting(DISPLAY_COLUMNS, "Display Columns", "List of columns (comma delimited) to display in search dialog results grid. Leave blank to use default columns");

            kfi_field_settings.AddBrowseSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", 
                "Specify the format to use for the display value returned from the selected item (ie. \"{VendorName}\")");

            kfi_field_settings.AddBrowseSetting(HIDDEN_VALUE_FORMAT, "Hidden Value Format", "Specify the format to use for the output value returned from the selected item (ie. \"{VendorId}\")");

            kfi_field_settings.SettingBrowsing += OnBrowseKfiFieldSetting;

            return true;
        }

        /// <summary>
        /// Handles the browse button for the column and format settings; other setting ids fall
        /// through the switch untouched.
        /// </summary>
        void OnBrowseKfiFieldSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                switch (e.CurrentSetting.Id)
                {
                    case DISPLAY_COLUMNS:
                    {
                        e.Context.Logger.LogInformation("Getting InvoiceSearch_Form available display column names");
                        var available_columns = InvoiceSearch_Form.GetAvailableDisplayMembers();
                        // Two maps are needed because the chooser shows captions while the stored
                        // setting holds names; ToDictionary throws on a duplicate name or caption,
                        // ignoring case.
                        var name_to_caption_map = available_columns.ToDictionary(c => c.Name, c => c.Caption, StringComparer.CurrentCultureIgnoreCase);
                        var caption_to_name_map = available_columns.ToDictionary(c => c.Caption, c => c.Name, StringComparer.CurrentCultureIgnoreCase);
                        var available_column_captions = name_to_caption_map.Values.OrderBy(v => v).ToArray();
                        // Split does not trim, so a stored " Name" with a leading space is not
                        // matched and is silently dropped. Unknown names are dropped too, and a
                        // null value gives no preselection.
                        var selected_column_captions = e.NewValue?.Split(',').Where(n => name_to_caption_map.ContainsKey(n)).Select(n => name_to_caption_map[n]).ToArray();
                        if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Display Columns", "Select one or more columns to display", available_column_captions,
                            selected_column_captions, true, out var new_column_captions, owner_window: e.Context.OwnerWindowHandle) == ActionResult.Ok)
                        {
                            var new_column_names = new_column_captions.Select(index => caption_to_name_map[index]);
                            // The setting is rewritten as comma-joined column names, which is the
                            // form ShowBrowseDialog splits apart later.
                            e.NewValue = string.Join(",", new_column_names);
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                        break;
                    }
                    case DISPLAY_VALUE_FORMAT:
                    case HIDDEN_VALUE_FORMAT:
                    {
                        e.Context.Logger.LogInformation("Getting InvoiceSummary member names");
                        // Placeholder choices come from reflection over InvoiceSummary's public
                        // properties, sorted by name.
                        var member_names = typeof(InvoiceSummary).GetProperties().Select(member => member.Name).OrderBy(name => name);
                        if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Invoice Summary Properties", "Select a Property", member_names, null, true, out var selected_member_names, owner_window: e.Context.OwnerWindowHandle) == ActionResult.Ok)
                        {
                            var selected_member_placeholders = selected_member_names.Select(name => "{" + name + "}");
                            // The += appends to the existing text instead of replacing it, with no
                            // separator before the new part. Picking A and B onto "x" gives
                            // "x{A}||{B}".
                            e.NewValue += string.Join("||", selected_member_placeholders);
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnBrowseKfiFieldSetting Ex: " + ex.Message);
                // Any failure, like a dismissed chooser, marks the browse as cancelled after
                // logging.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Hidden data is reported only when the hidden format is non-empty; null or "" means
        /// display values only.
        /// </summary>
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            var hidden_value_format = kfi_field_settings[HIDDEN_VALUE_FORMAT].Value;
            returns_hidden_data = !string.IsNullOrEmpty(hidden_value_format);
            return ActionResult.Ok;
        }

        /// <summary>
        /// Fills both lists for drop-down mode from the full cached invoice list, formatted by the
        /// two format settings.
        /// </summary>
        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                context.Logger.LogInformation("Getting Invoice numbers list");
                var invoice_summaries = GetInvoicesListCached(context, connection_settings);
                var lookup_items = GetLookupItemsFromCollection(context, invoice_summaries, kfi_field_settings[DISPLAY_VALUE_FORMAT].Value, kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);
                PopulateFieldValuesWithLookupItems(display_values, hidden_values, lookup_items);
                return ActionResult.Ok;
            }
            catch (Blackbaud.SkyApi.HttpClientException ex) when (ex.StatusCode == 401) // Unauthorized
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("GetFieldValues Ex: " + ex.Message);
                return ActionResult.AuthenticationFailed;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("GetFieldValues Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            // Checked gives a drop-down list; unchecked gives a search field.
            field_type = (kfi_field_settings[DISPLAY_AS_LIST].Checked) ? KfiFieldTypes.DropDown : KfiFieldTypes.Search;
            return ActionResult.Ok;
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                // The client stays open for the whole modal dialog because each search inside it
                // calls the API through this client.
                using (var client = _connector.CreateAccountsPayableClient(context, connection_settings))
                {
                    var display_columns_setting = kfi_field_settings[DISPLAY_COLUMNS].Value;
                    // Empty entries from ",," or a trailing comma are removed; a null setting
                    // yields null, so the form keeps its default columns.
                    var display_column_names = display_columns_setting?.Split(',').Where(s => !string.IsNullOrEmpty(s)).ToArray();
                    var data_object = BrowseInvoices(context, client, display_column_names);
                    // Null means the dialog was not closed with OK, so Cancel is returned and both
                    // lists stay unchanged.
                    if (data_object != null)
                    {
                        display_values.Clear();
                        // A selection replaces prior contents, leaving exactly one display value
                        // and one hidden value.
                        display_values.Add(ReplaceValueFormatPlaceholders(context, kfi_field_settings[DISPLAY_VALUE_FORMAT].Value, data_object));
                        hidden_values.Clear();
                        hidden_values.Add(ReplaceValueFormatPlaceholders(context, kfi_field_settings[HIDDEN_VALUE_FORMAT].Value, data_object));
                        return ActionResult.Ok;
                    }
                }

                return ActionResult.Cancel;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// The search_field argument passed to the delegate is ignored; every search filters on
        /// record id and is capped at max_results.
        /// </summary>
        internal static InvoiceSummary BrowseInvoices(IContext context, AccountsPayableClient client, IList<string> display_column_names = null)
        {
            using (var search_form = new InvoiceSearch_Form())
            {
                BaseSearch_Form.SearchDelegate search_delegate = (string search_field, string filter_value, int max_results) =>
                {
                    context.Logger.LogInformation("Searching Invoices: FilterText='" + filter_value + "'");
                    return SearchInvoices(context, client, filter_value, max_results);
                };

                if (display_column_names != null && display_column_names.Any())
                {
                    // Names not known to the form are skipped; if none match, CustomDisplayMembers
                    // is set to an empty array rather than left alone.
                    var name_to_column_map = InvoiceSearch_Form.GetAvailableDisplayMembers().ToDictionary(c => c.Name, c => c, StringComparer.CurrentCultureIgnoreCase);
                    search_form.CustomDisplayMembers = display_column_names.Where(n => name_to_column_map.ContainsKey(n)).Select(c => name_to_column_map[c]).ToArray();
                }

                // The selected invoice is returned only on OK; any other dialog result falls
                // through to null.
                var result = search_form.ShowDialog<InvoiceSummary>(context, null, context.OwnerWindowHandle, "Search for Invoice", search_delegate, false, null, out var obj);
                if (result == System.Windows.Forms.DialogResult.OK)
                    return obj;
            }

            return null;
        }

        static void PopulateFieldValuesWithLookupItems(List<string> display_values, List<string> hidden_values, IEnumerable<LookupItem> lookup_items)
        {
            // Sorting before filling both lists keeps the same index in display_values and
            // hidden_values pointing at the same invoice. The query is enumerated twice, so each
            // item's formatting runs twice.
            lookup_items = lookup_items.OrderBy(i => i.DisplayValue, new NaturalComparer());
            display_values.Clear();
            display_values.AddRange(lookup_items.Select(item => item.DisplayValue));
            hidden_values.Clear();
            hidden_values.AddRange(lookup_items.Select(item => item.HiddenValue));
        }

        /// <summary>
        /// Invoices are fetched from the API only when the session cache lacks the "Invoices"
        /// entry; later calls read the cached list.
        /// </summary>
        IEnumerable<InvoiceSummary> GetInvoicesListCached(IContext context, ISettings connection_settings)
        {
            try
            {
                using (var client = _connector.CreateAccountsPayableClient(context, connection_settings))
                {
                    if (!client.Session.Cache.Contains("Invoices"))
                    {
                        var cache = new PriraTor.Connectors.Shared.Core.Cache.MemoryCache<InvoiceSummary>
                        {
                            Items = CollectionUtil.GetAll((offset, limit) => 
                            {
                                // The async call is blocked on synchronously, so a slow API blocks
                                // the calling thread.
                                var api_result = client.ListInvoicesAsync(offset: offset, limit: limit).GetAwaiter().GetResult();
                                return new PageResult<InvoiceSummary>(api_result.Count, api_result.Value);
                            }).ToList()
                        };

                        client.Session.Cache.Add<InvoiceSummary>("Invoices", cache);
                    }

                    return client.Session.Cache.GetItems<InvoiceSummary>("Invoices");
                }
            }
            catch (AggregateException agg_ex)
            {
                // Flatten unwraps nested aggregates so the first real exception, such as an HTTP
                // 401, reaches the handlers in GetFieldValues. The original stack trace is lost on
                // rethrow.
                throw agg_ex.Flatten().InnerException;
            }
        }

        internal static IEnumerable<InvoiceSummary> SearchInvoices(IContext context, AccountsPayableClient client, string search_text, int max_results)
        {
            // Each page request passes search_text as a record-id filter, and max_results caps the
            // total returned.
            return CollectionUtil.GetAll((offset, limit) => 
            {
                var api_result = client.ListInvoicesAsync(offset: offset, limit: limit, recordId_like: search_text).GetAwaiter().GetResult();
                return new PageResult<InvoiceSummary>(api_result.Count, api_result.Value);
            }, max_results);
        }

        static IEnumerable<LookupItem> GetLookupItemsFromCollection<T>(IContext context, IEnumerable<T> collection, string display_value_format, string hidden_value_format)
        {
            // A null collection yields an empty sequence rather than throwing.
            return collection?.Select(item => new LookupItem { DisplayValue = ReplaceValueFormatPlaceholders(context, display_value_format, item), HiddenValue = ReplaceValueFormatPlaceholders(context, hidden_value_format, item) })
                ?? Array.Empty<LookupItem>();
        }

        static string ReplaceValueFormatPlaceholders(IContext context, string value_format, object query_object)
        {
            // A null format becomes "", so the result is an empty string instead of an exception
            // from Regex.Replace.
            value_format ??= "";
            // Each {X} token is replaced by the value of property X, and text outside braces is
            // kept. "{A} - {B}" gives "1 - 2" when A is 1 and B is 2.
            return System.Text.RegularExpressions.Regex.Replace(value_format, @"\{([^\}]+)\}", 
                match => GetObjectPropertyValueString(context, query_object, match.Groups[1].Value), 
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        static string GetObjectPropertyValueString(IContext context, object input_object, string property_name) 
        {
            object value = null;

            try
            {
                // The reader is given '/' as its separator character for the property name.
                value = new PriraTor.Connectors.Shared.Core.InstancePropertyReader(property_name, new char[] { '/' }, false).ReadValue(input_object);
            }
            catch (Exception ex)
            {
                // A failed read is only logged, so the placeholder gets null instead of stopping
                // the whole format.
                context.Logger.LogWarning(ex, ex.ToString());
            }

            if (value == null)
                return null;

            return value.ToString();
        }

        /// <summary>
        /// Keeps an invoice's display and hidden text together so sorting cannot pair one invoice's
        /// display value with another's hidden value.
        /// </summary>
        class LookupItem
        {
            public string DisplayValue { get; set; }

            public string HiddenValue { get; set; }
        }

        /// <summary>
        /// These ids are used both to define the settings and to read them back, so each pair must
        /// stay identical.
        /// </summary>
        const string DISPLAY_AS_LIST = "DisplayAsList";
        const string DISPLAY_COLUMNS = "DisplayColumns";
        const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
        const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";
        readonly Connector _connector;
    }
}
