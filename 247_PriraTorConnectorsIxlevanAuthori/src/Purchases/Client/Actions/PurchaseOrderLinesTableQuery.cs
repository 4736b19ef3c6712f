/*
 * Serves a table of available purchase order lines, filtered by an optional creditor id and an
 * optional list of order ids. The browse setting lets the user pick properties of
 * AvailablePurchaseOrderData, which are stored as '|'-joined "Name={Name}" descriptors. At run
 * time ExecuteQueryAsync parses those descriptors, builds an OData filter and ordering, and pulls
 * orders in pages of 100 through GetAvailablePurchaseOrdersPaginatedAsync. Each order becomes one
 * DataTable row with one string cell per descriptor. Cancellation is rethrown, and other failures
 * are logged and returned as an error result.
 */
using Ixlevan.Authority.Purchases.WebApi;
using PriraTor.Connectors.IxlevanAuthority.OData;
using PriraTor.Connectors.IxlevanAuthority.Utils;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Client.Actions
{
    /// <summary>
    /// The purpose of this type is to provide an explicit table query implementation.
    /// </summary>
    internal class PurchaseOrderLinesTableQuery : ITableQuery
    {
        /// <summary>
        /// Setting keys shared by SettingDefinitions, which registers them, and ExecuteQueryAsync,
        /// which reads their values.
        /// </summary>
        private const string CREDITOR_ID = "CreditorId";
        private const string ORDER_IDS = "OrderIds";
        private const string RETURN_COLUMNS = "ReturnColumns";

        private readonly IClientFactory _clientFactory;

        public PurchaseOrderLinesTableQuery(IClientFactory client_factory)
        {
            _clientFactory = client_factory;
        }

        public bool SettingDefinitions(IContext context, ISettings settings_template)
        {
            settings_template.AddTextSetting(CREDITOR_ID, "Creditor Id", "Filter orders using this creditor id.");
            settings_template.AddTextSetting(ORDER_IDS, "Order Ids", "Filter orders using this list of order ids (comma delimited).");
            settings_template.AddBrowseSetting(RETURN_COLUMNS, "Return Columns", "Return these columns");

            // Browsing the Return Columns setting opens the column picker in OnSettingBrowsing.
            settings_template.SettingBrowsing += OnSettingBrowsing;

            return true;
        }

        private void OnSettingBrowsing(object? sender, SettingBrowsingEventArgs e)
        {
            try
            {
                var query_properties = typeof(AvailablePurchaseOrderData).GetProperties();

                e.Context.Logger.LogInformation("Getting list of properties on type 'AvailablePurchaseOrderData'");

                // The names are sorted alphabetically so the picker list has a fixed order.
                var property_names = query_properties.Select(p => p.Name).OrderBy(p => p);

                if (e.Context.GetService<IFormTools>().ShowChooseFromListForm("Available Columns",
                                                                              "Select columns to return",
                                                                              property_names,
                                                                              allow_multiple: true, 
                                                                              selected_items: out var selected_properties, 
                                                                              owner_window_handle: e.Context.OwnerWindowHandle) == ActionResult.OK)
                {
                    // Appends the new picks to any columns already entered, adding a separator
                    // only when one is not already there. An empty value gets no leading '|',
                    // which the parser would reject. Columns already entered are not added again.
                    var existing = (e.NewValue ?? string.Empty).Split('|').Select(d => d.Split('=')[0]).ToList();
                    // For example, an existing "OrderId={OrderId}" with OrderId and Amount picked
                    // leaves only Amount, giving "OrderId={OrderId}|Amount={Amount}".
                    var new_properties = selected_properties.Where(name => !existing.Contains(name)).ToList();
                    if (!string.IsNullOrEmpty(e.NewValue) && !e.NewValue.EndsWith('|') && new_properties.Any())
                        e.NewValue += "|";

                    // The tripled braces emit literal braces, so picking OrderId yields
                    // "OrderId={OrderId}", a placeholder that is resolved against each order when
                    // rows are built.
                    var columns = new_properties.Select(name => $"{name}={{{name}}}");         
                    e.NewValue += string.Join("|", columns);
                }
                else
                    e.Cancel = true;
            }
            catch (Exception ex) 
            {
                // The error is logged to the user but not rethrown, so the setting keeps whatever
                // value it had when the exception occurred.
                e.Context.LogUserErrorMessage("Table query failed - " + ex.Message);
            }
        }

        public async Task<TableQueryResult> ExecuteQueryAsync(IContext context, ISettings connection_settings, ISettings query_settings, CancellationToken cancellation_token)
        {
            try
            {
                // Malformed descriptors throw inside ParseReturnColumns and end up in the general
                // catch below as an error result.
                var return_columns = ParseReturnColumns(query_settings[RETURN_COLUMNS].Value);

                // Only a null setting reaches this check with an empty list, because an empty
                // string fails in the parser instead.
                if (return_columns == null || return_columns.Count() == 0)
                {
                    context.LogUserErrorMessage("At least 1 return column is required.");

                    return TableQueryResult.Error("At least 1 return column is required.");
                }


                var where_clauses = new List<string>();

                // The value is placed into the filter unquoted, so "42" becomes "CreditorId eq
                // 42".
                var creditor_id = context.ReplacePlaceholders(query_settings[CREDITOR_ID].Value);
                if (!string.IsNullOrEmpty(creditor_id))
                    where_clauses.Add($"CreditorId eq {creditor_id}");

                // RemoveEmptyEntries drops blanks such as the middle of "1,,2", but spaces are not
                // trimmed, so "1, 2" keeps " 2" as written.
                var order_ids = context.ReplacePlaceholders(query_settings[ORDER_IDS].Value)?.Split(',', StringSplitOptions.RemoveEmptyEntries);

                if (order_ids != null && order_ids.Length > 0)
                {
                    var clauses = order_ids.Select(order_id => $"OrderId eq {order_id}");
                    // The parentheses keep the or-terms grouped when they are and-ed with the
                    // creditor clause, e.g. "CreditorId eq 7 and (OrderId eq 1 or OrderId eq 2)".
                    where_clauses.Add("(" + string.Join(" or ", clauses) + ")"); 
                }

                var odata_query_params = new ODataQuery();
                // A fixed ordering lets the Top/Skip paging return each line once, without repeats
                // or gaps between pages.
                odata_query_params.OrderBy = "OrderId asc,OrderLineId asc";

                if (where_clauses.Any())
                    odata_query_params.Filter = string.Join(" and ", where_clauses);

                if (!_clientFactory.CreateApiClient(context, connection_settings, out AccountsPayableOcrClient purchases_client))
                    return TableQueryResult.Error("Unable to connect.");

                // The async stream is lazy, so no request is sent until the await foreach below
                // starts enumerating it.
                var all_available_orders = GetAvailablePurchaseOrdersPaginatedAsync(context.Logger, purchases_client, odata_query_params, cancellation_token).ConfigureAwait(false);

                var data_table = new DataTable();

                context.Logger.LogInformation("Adding columns to DataTable");

                // Every column is string-typed and named by its descriptor, so two descriptors
                // with the same name make DataTable throw, which the general catch reports.
                return_columns.ForEach(c => data_table.Columns.Add(c.Name, typeof(string)));

                await foreach (var page_of_available_orders in all_available_orders.ConfigureAwait(false))
                {
                    context.Logger.LogInformation("Adding page results to DataTable");

                    foreach(var purchase_order in page_of_available_orders)
                    {
                        // Cells are produced in descriptor order, which matches the column order,
                        // so the array passed to Rows.Add lines up with the columns.
                        var purchase_order_data_row_fields = return_columns.Select(c => ObjectPlaceholderReplacer.Replace(context.Logger, c.Value, purchase_order));

                        data_table.Rows.Add(purchase_order_data_row_fields.ToArray());
                    }
                }

                return TableQueryResult.Success(data_table);
            }
            catch (OperationCanceledException)
            {
                throw; // Expected exception, throw back to connector SDK
            }
            catch (Exception ex)
            {
                context.LogUserErrorMessage("Table query failed - " + ex.Message);
                // The message is logged for the user, and the error result carries the same
                // exception text.
                return TableQueryResult.Error("ExecuteQueryAsync Ex: " + ex.Message);
            }
        }

        /// <summary>
        /// Name becomes the DataTable column name, and Value is the template resolved against each
        /// order.
        /// </summary>
        class ReturnColumnInfo
        {
            public string? Name { get; set; }
            public string? Value { get; set; }
        }

        private static async IAsyncEnumerable<IReadOnlyList<AvailablePurchaseOrderData>> GetAvailablePurchaseOrdersPaginatedAsync(
                                                                                             ILogger logger,
                                                                                             AccountsPayableOcrClient client, 
                                                                                             ODataQuery odata_query,
                                                                                             [EnumeratorCancellation] CancellationToken cancellation_token)
        {
            // These lines overwrite Top and Skip on the caller's query object, which is then
            // advanced in place page by page.
            odata_query.Top = 100;
            odata_query.Skip = 0;

            bool load_more = true;
            int total_processed_count = 0;

            while (load_more)
            {
                // The loop repeats only when the page just read was full, which sets this flag
                // again below.
                load_more = false;

                logger.LogInformation("Executing query: {ODataQuery}", odata_query.Text);

                var results = await client.GetAvailablePurchaseOrdersAsync(
                                              odata_query.Filter, 
                                              odata_query.OrderBy, 
                                              odata_query.Top, 
                                              odata_query.Skip, 
                                              cancellation_token).ConfigureAwait(false);

                logger.LogInformation("Query returned {ResultCount} results, TotalCount={TotalCount}", results.ResultCount, results.TotalCount);

                // Each page is handed to the consumer before the next request is made, so rows are
                // added while later pages are still unfetched.
                yield return results.Result;

                total_processed_count += results.ResultCount.Value;

                // With 250 matching lines, the pages hold 100, 100 and 50 rows at Skip 0, 100 and
                // 200, and the short page ends the loop. With exactly 200 lines, a third request
                // returns an empty page.
                if (results.ResultCount == odata_query.Top)
                {
                    odata_query.Skip += odata_query.Top;
                    load_more = true;
                }
            }
        }

        /// <summary>
        /// The input has the form "Name=Value|Name=Value". A null input gives an empty list, while
        /// an empty string, a trailing '|' or a value that contains '=' fails the two-part check
        /// and throws.
        /// </summary>
        private static List<ReturnColumnInfo> ParseReturnColumns(string input_value)
        {
            var descriptors = new List<ReturnColumnInfo>();

            foreach(var desc in input_value?.Split('|') ?? Array.Empty<string>())
            {
                var column_name_and_value = desc.Split('=');

                if (column_name_and_value.Length != 2)
                    throw new Exception("Return column descriptor is formatted incorrectly");

                if (string.IsNullOrEmpty(column_name_and_value[0]))
                    throw new Exception("Return column name component cannot be blank");

                if (string.IsNullOrEmpty(column_name_and_value[1]))
                    throw new Exception("Return column value components cannot be blank");

                descriptors.Add(new ReturnColumnInfo{ Name  = column_name_and_value[0],
                                                      Value = column_name_and_value[1] });
            }

            return descriptors;
        }
    }
}
