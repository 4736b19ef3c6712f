/*
 * Provides a lookup that finds work orders and renders each one as a text value built from a
 * format the user supplies. SettingDefinitions declares the filter and format settings.
 * LookupValuesAsync reads those settings, fetches by id when the filter parses as a GUID and by
 * label otherwise, and then formats the matches. Each format item is either the work order id or a
 * property path read from the work order's attributes. The item values are joined into one string,
 * which is used as both the name and the value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.TalnoRel.Api;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core;


namespace PriraTor.Connectors.TalnoRel.Service.Actions
{
    internal class WorkOrderLookupProvider : ILookup
    {
        /// <summary>
        /// Builds the API client for each lookup call.
        /// </summary>
        private readonly Connector _connector;

        /// <summary>
        /// These setting keys are shared by SettingDefinitions and LookupValuesAsync; renaming a
        /// key in one place breaks the read in the other.
        /// </summary>
        private const string SEARCH_FILTER = "SearchFilter";
        private const string OUTPUT_FORMAT = "OutputFormat";


        public WorkOrderLookupProvider(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings lookup_settings)
        {
            lookup_settings.AddTextSetting(SEARCH_FILTER, "Filter", "ID or Label of the work order to find.");
            lookup_settings.AddTextSetting(OUTPUT_FORMAT, "Format", "Output format");

            return true;
        }


        public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
        {
            try
            {
                var search_value = lookup_settings[SEARCH_FILTER].Value;
                context.Logger.LogInformation("Searching for workorder {SearchValue}", search_value);

                // The client is disposed when the method returns, including when it returns
                // through the exception path.
                using var client = _connector.CreatePrimeClient(context, connection_settings);

                IReadOnlyList<WorkOrder> search_results = null;
                // A GUID-shaped filter is treated as an id; if no work order is found, the results
                // stay null, which later produces an empty list.
                if (Guid.TryParse(search_value, out _))
                {
                    var work_order = await client.GetWorkOrderById(search_value, cancellation_token).ConfigureAwait(false);
                    search_results = work_order is null
                        ? null
                        : new[] { work_order };
                }
                else
                {
                    // Otherwise every work order that matches the label is collected into a list
                    // before formatting.
                    search_results = await client.GetWorkOrderByLabel(search_value, cancellation_token).ToListAsync(cancellation_token).ConfigureAwait(false);
                }

                context.Logger.LogInformation("Formatting search results");
                var lookup_values = SerializeToResultList(search_results, lookup_settings[OUTPUT_FORMAT].Value, context.Logger);

                return new LookupValuesResult(StatusCodes.Ok, lookup_values);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new LookupValuesResult(StatusCodes.InternalError, ex.Message);
            }
        }

        private LookupValueList SerializeToResultList(IReadOnlyList<WorkOrder> work_orders, string output_format, ILogger logger)
        {
            logger.LogInformation("Prime: Using output format: {OutputFormat}", output_format);

            var results = new LookupValueList();

            // A null or empty input produces an empty result list, not an error.
            if (work_orders != null)
            {
                if (work_orders.Count > 0)
                {
                    foreach (var work_order in work_orders)
                    {
                        var result = CreateLookupValueFromWorkOrder(work_order, output_format, logger);
                        results.Add(result);
                    }
                }
            }

            return results;
        }

        private static LookupValue CreateLookupValueFromWorkOrder(WorkOrder work_order, string output_format, ILogger logger)
        {
            // Items are split on single pipes and trimmed; for the format 'ID | P' on work order
            // w1 whose attribute P reads 'x', the output is 'w1||x'.
            var output_format_items = output_format.Split('|')
                .Select(x => x.Trim())
                .ToArray();

            var output_item_values = new List<string>();

            foreach (string output_format_item in output_format_items)
            {
                logger.LogInformation("Prime: Using output item: {PropertyName}", output_format_item);

                // ID is matched without regard to case and is taken from the work order itself,
                // not from its attributes.
                if (output_format_item.Equals("ID", StringComparison.CurrentCultureIgnoreCase))
                {
                    output_item_values.Add(work_order.Id);
                }
                else
                {
                    // A path that cannot be read produces an empty string, so the item still keeps
                    // its place in the joined output.
                    var property_value = GetPropertyValueOrNull(work_order.Attributes, output_format_item, logger) ?? string.Empty;
                    output_item_values.Add(property_value);
                }
            }

            var formatted_item_output = string.Join("||", output_item_values);
            logger.LogInformation("Prime: final item: {FormattedValue}", formatted_item_output);

            return new LookupValue
            {
                Name = formatted_item_output,
                Value = formatted_item_output
            };
        }

        /// <summary>
        /// Reads the property path from the attributes through InstancePropertyReader and converts
        /// the value to a string; any exception is logged and produces null.
        /// </summary>
        private static string GetPropertyValueOrNull(WorkOrderAttributes work_order_attributes, string property_path, ILogger logger)
        {
            try
            {
                var property_reader = new InstancePropertyReader(property_path);
                var result = property_reader.ReadValue(work_order_attributes);

                return Convert.ToString(result);
            }
            catch (Exception ex)
            {
                logger.LogWarning("Could not find property {PropertyPath}. Ex={Exception}", property_path, ex);
                return null;
            }
        }
    }
}
