/*
 * Runs a table query that reads available purchase orders through the accounts payable client and
 * returns them as a DataTable whose columns are all strings. The settings are a creditor id, a
 * comma-delimited list of order ids and a browsable Return Columns setting. Browsing that setting
 * lists the properties of AvailablePurchaseOrderData and appends each chosen one as a
 * "Name={Name}" entry, with entries separated by '|'. At execution the Return Columns setting is
 * parsed into name/template pairs, and the two filters are joined into one OData filter. Pages of
 * 100 orders are then streamed from the client, and every cell is filled by resolving its column's
 * template against the order.
 */
using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;
using PriraTor.Connectors.AuthorityAltitude.OData;
using PriraTor.Connectors.AuthorityAltitude.Utils;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using System.Data;
using System.Runtime.CompilerServices;

namespace PriraTor.Connectors.AuthorityAltitude.Actions
{
    internal class PurchaseOrderLinesTableQuery : ITableQuery
    {
        /// <summary>
        /// One parsed "Name=Value" entry: Name becomes the DataTable column header, and Value is
        /// the template resolved against each purchase order.
        /// </summary>
        private class ReturnColumnInfo
        {
            public string Name { get; set; }

            public string Value { get; set; }
        }

        /// <summary>
        /// These keys register the settings here and read them back in ExecuteQueryAsync.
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

            // The browse handler is attached to this settings template, so it runs whenever that
            // template raises SettingBrowsing.
            settings_template.SettingBrowsing += OnSettingBrowsing;

            return true;
        }

        private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                var props = typeof(AvailablePurchaseOrderData).GetProperties();
                e.Context.Logger.LogInformation($"Getting list of properties on type '{nameof(AvailablePurchaseOrderData)}'");
                var names = props.Select(p => p.Name).OrderBy(p => p);
                var result = e.Context.GetService<IFormTools>().ShowChooseFromListForm(
                    "Available Columns", "Select columns to return", names, null, true, out IEnumerable<string> selected, null, e.Context.OwnerWindowHandle);
                if (result == ActionResult.Ok)
                {
                    // Names already present are taken from the text before '=' in each '|' entry,
                    // so adding them again does nothing. For example,
                    // "OrderId={OrderId}|Amount={Amount}" gives OrderId and Amount, and choosing
                    // OrderId and Status then adds only Status.
                    var existing = (e.NewValue ?? string.Empty).Split('|').Select(d => d.Split('=')[0]).ToList();
                    var added = selected.Where(name => !existing.Contains(name)).ToList();
                    // required by expected delimiter for columns setting 
                    if (!string.IsNullOrEmpty(e.NewValue) && !e.NewValue.EndsWith("|") && added.Count > 0)
                        e.NewValue += "|";

                    // Each new name becomes a template that refers to itself, e.g. Status becomes
                    // "Status={Status}", matching the format ParseReturnColumns accepts.
                    var vals = added.Select(name => $"{name}={{{name}}}");
                    e.NewValue += string.Join("|", vals);
                }
                else
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user instead of being rethrown from the event handler.
                e.Context.LogUserErrorMessage("Table query failed - " + ex.Message);
            }
        }

        public async Task<TableQueryResult> ExecuteQueryAsync(IContext context, ISettings connection_settings, ISettings query_settings, CancellationToken cancellation_token)
        {
            try
            {
                // A null setting gives an empty list and so reaches the check below. A malformed
                // entry, including an empty string, throws; that exception is caught at the end of
                // this method and returned as an error result.
                var return_columns = ParseReturnColumns(query_settings[RETURN_COLUMNS].Value);
                if (return_columns == null || return_columns.Count() == 0)
                {
                    context.LogUserErrorMessage("At least 1 return column is required.");
                    return TableQueryResult.Error("At least 1 return column is required.");
                }

                var filters = new List<string>();

                // The resolved value goes into the filter unquoted, e.g. "42" gives "CreditorId eq
                // 42".
                var company_id = context.ReplacePlaceholders(query_settings[CREDITOR_ID].Value);
                if (!string.IsNullOrEmpty(company_id))
                {
                    filters.Add("CreditorId eq " + company_id);
                }

                // Blank pieces are dropped and no piece is trimmed, so "5,,7" gives "(OrderId eq 5
                // or OrderId eq 7)".
                var order_ids = context.ReplacePlaceholders(query_settings[ORDER_IDS].Value)?.Split(',', StringSplitOptions.RemoveEmptyEntries);
                if (order_ids != null && order_ids.Length > 0)
                {
                    var formatted_order_ids = order_ids.Select(order_id => $"OrderId eq {order_id}");
                    filters.Add("(" + string.Join(" or ", formatted_order_ids) + ")");
                }

                var odata_query = new ODataQuery()
                {
                    OrderBy = "OrderId asc,OrderLineId asc" // need some kind of ordering, API won't accept this as is
                };

                if (filters.Any())
                {
                    // With both filters set the result is "CreditorId eq 42 and (OrderId eq 5 or
                    // OrderId eq 7)"; the parentheses keep the or-group together under the and.
                    odata_query.Filter = string.Join(" and ", filters);
                }

                // A false return from the factory ends the query with an error result before any
                // request is sent.
                if (!_clientFactory.CreateApiClient(context, connection_settings, out AccountsPayableOcrClient client))
                    return TableQueryResult.Error("Unable to connect.");

                // No request happens here; pages are fetched one at a time as the await foreach
                // below enumerates them.
                var purchase_orders = GetAvailablePurchaseOrdersPaginatedAsync(context.Logger, client, odata_query, cancellation_token).ConfigureAwait(false);

                var data_table = new DataTable();

                context.Logger.LogInformation("Adding columns to DataTable");
                // Columns are added in parsed order. A repeated name makes Columns.Add throw,
                // which becomes an error result.
                return_columns.ForEach(c => data_table.Columns.Add(c.Name, typeof(string)));
                await foreach (var page in purchase_orders)
                {
                    context.Logger.LogInformation("Adding page results to DataTable");
                    foreach (var purchase_order in page)
                    {
                        // We position the values in the Array to return to be the same as the column order we've provisioned    
                        var values = return_columns.Select(c => ObjectPlaceholderReplacer.Replace(context.Logger, c.Value, purchase_order));
                        // Rows.Add takes the array positionally, so each value lands in the column
                        // with the same index.
                        data_table.Rows.Add(values.ToArray());
                    }
                }

                return TableQueryResult.Success(data_table);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown so the caller sees it instead of an error result.
                throw;
            }
            catch (Exception ex)
            {
                context.LogUserErrorMessage("Table query failed - " + ex.Message);
                return TableQueryResult.Error("ExecuteQueryAsync Ex: " + ex.Message);
            }
        }

        /// <summary>
        /// Streams pages using the query's Filter and OrderBy, and overwrites Top and Skip on the
        /// ODataQuery object passed in.
        /// </summary>
        private static async IAsyncEnumerable<IReadOnlyList<AvailablePurchaseOrderData>> GetAvailablePurchaseOrdersPaginatedAsync(Microsoft.Extensions.Logging.ILogger logger, AccountsPayableOcrClient client, ODataQuery odata_query, [EnumeratorCancellation] CancellationToken cancellation_token)
        {
            odata_query.Top = 100;
            odata_query.Skip = 0;
            int total_count = 0;

            bool has_results = false;
            do
            {
                has_results = false;
                logger.LogInformation("Executing query: {ODataQuery}", odata_query.Text);
                IReadOnlyList<AvailablePurchaseOrderData> result = null;
                var response = await client.GetAvailablePurchaseOrdersAsync(odata_query.Filter, odata_query.OrderBy, odata_query.Top, odata_query.Skip, cancellation_token).ConfigureAwait(false);

                logger.LogInformation("Query returned {ResultCount} results, TotalCount={TotalCount}", response.ResultCount, response.TotalCount);
                result = response.Result;

                // Each page is yielded before the next request, so rows are added to the table as
                // pages arrive.
                yield return result;

                total_count += response.ResultCount.Value;

                // Another page is requested only after a full page. For 250 matches the pages are
                // 100, 100 and 50, at Skip 0, 100 and 200. For exactly 200 matches a third request
                // returns nothing and ends the loop.
                if (response.ResultCount == odata_query.Top)
                {
                    // there might be more to fetch
                    odata_query.Skip = odata_query.Skip + odata_query.Top;
                    has_results = true;
                }

            } while (has_results);
        }

        /// <summary>
        /// Splits on '|' and then on '=', and each entry must have exactly two non-empty parts.
        /// "Amount={Amount}" passes, while "A=b=c", "=x" and "A=" each throw. Null input returns an
        /// empty list.
        /// </summary>
        private static List<ReturnColumnInfo> ParseReturnColumns(string input_value)
        {
            var result = new List<ReturnColumnInfo>();
            var column_info = input_value?.Split('|') ?? new string[] { };
            foreach (var ci in column_info)
            {
                var name_value_pair = ci.Split('=');
                if (name_value_pair.Length != 2)
                    throw new Exception($"Return column descriptor is formatted incorrectly");

                if (string.IsNullOrEmpty(name_value_pair[0]))
                    throw new Exception($"Return column name component cannot be blank");

                if (string.IsNullOrEmpty(name_value_pair[1]))
                    throw new Exception($"Return column value components cannot be blank");

                result.Add(new ReturnColumnInfo() { Name = name_value_pair[0], Value = name_value_pair[1] });
            }

            return result;
        }
    }
}
