/*
 * Runs the shared lookup action for the MYOB connector: SettingDefinitions registers four text
 * settings, and LookupValuesAsync later reads them back by the same keys. At lookup time a client
 * is obtained from the Connector, the settings become an OData query, and the subclass's
 * LookupItems fetches matching entities. Each entity becomes a LookupValue whose name and value
 * come from format strings with {Property} placeholders, filled by reading properties off the
 * entity, with '/' separating nested steps. Results are sorted by display name before being
 * returned.
 */
using PriraTor.Connectors.MyobAccountRight.OData;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.MyobAccountRight.Service.Actions
{
    /// <summary>
    /// Generic over the entity type; subclasses only choose which client call fetches TEntity,
    /// while settings, querying, formatting and error handling are shared here.
    /// </summary>
    internal abstract class LookupProviderBase<TEntity> : ILookup
    {
        /// <summary>
        /// Set once in the constructor and used on every lookup to obtain an authorised API client.
        /// </summary>
        private Connector Connector { get; }

        public LookupProviderBase(Connector connector)
        {
            Connector = connector;
        }

        /// <summary>
        /// Implementations receive the prepared builder; fetch_all_pages is true only when
        /// MaxResults is zero or negative.
        /// </summary>
        protected abstract System.Collections.Generic.IEnumerable<TEntity> LookupItems(Library.ApiClient connection, ODataQueryBuilder odata_builder, bool fetch_all_pages);

        /// <summary>
        /// Keys used both to register settings and to read them back, so each must match in both
        /// places.
        /// </summary>
        private const string LOOKUP_FILTER = "LookupFilter";
        private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
        private const string OUTPUT_VALUE_FORMAT = "OutputValueFormat";
        private const string MAX_RESULTS = "MaxResults";

        public bool SettingDefinitions(IContext context, ISettings lookup_settings)
        {
            // Defaults are an empty filter, display "{Name}", output "{UID}" and 200 results; only
            // MaxResults is validated, as an integer.
            lookup_settings.AddTextSetting(LOOKUP_FILTER, "Lookup Filter", "Specify an ODATA filter string to be used to find an object of the specified lookup type. The following query can be used to lookup a supplier by ABN: \"BuyingDetails/ABN eq '{{ABN}}'\".", TextBoxValidations.None, "");
            lookup_settings.AddTextSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", "Specify the format to use for the display value returned from the selected item (ie. \"AccNo:{Number}\")", TextBoxValidations.None, "{Name}");
            lookup_settings.AddTextSetting(OUTPUT_VALUE_FORMAT, "Output Value Format", "Specify the format to use for the output value returned from the selected item (ie. \"{UID}\")", TextBoxValidations.None, "{UID}");
            lookup_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that the lookup can return", TextBoxValidations.Integer, "200");

            return true;
        }

        public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
        {
            string display_format;
            string output_format;

            // get key fields
            try
            {
                // A failed client setup returns early with its status and whether interactive
                // authorisation is needed, before any lookup setting is read.
                var status_code = Connector.GetOrCreateClient(context.Logger, connection_settings, client_authorisation, out var connection, out var interactive_authorisation_required, out var status_message);
                if (status_code != Sdk.Service.StatusCodes.Success)
                    return new LookupValuesResult(status_code, status_message) { InteractiveAuthorisationRequired = interactive_authorisation_required };

                var lookup_filter = lookup_settings[LOOKUP_FILTER].Value;
                display_format = lookup_settings[DISPLAY_VALUE_FORMAT].Value;
                output_format = lookup_settings[OUTPUT_VALUE_FORMAT].Value;
                // 200 is passed as the fallback value for the result limit.
                var max_results = lookup_settings[MAX_RESULTS].ValueAsInt32(200);

                var odata_builder = new ODataQueryBuilder();
                odata_builder.Filter.Write(lookup_filter);

                System.Collections.Generic.IEnumerable<TEntity> found_items = null;

                // Example: MaxResults 50 adds a top of 50 and fetches without paging; 0 or a
                // negative value sets no limit and asks the client for every page.
                if (max_results > 0)
                {
                    odata_builder.Top(max_results);
                    context.Logger.LogInformation($"Looking up {typeof(TEntity).Name} items: Filter={lookup_filter}");
                    found_items = LookupItems(connection, odata_builder, false);
                }
                else
                {
                    context.Logger.LogInformation($"Looking up {typeof(TEntity).Name} items (all pages): Filter={lookup_filter}");
                    found_items = LookupItems(connection, odata_builder, true);
                }

                // Count() enumerates found_items, and the Select below enumerates it again, so a
                // lazy sequence is walked twice.
                context.Logger.LogInformation($"Lookup returned {found_items?.Count() ?? 0} result(s)");

                // Each item gets its display Name and output Value from the two formats; the list
                // is sorted by Name, and a null result becomes an empty list.
                var result_items = found_items?.Select(item =>
                {
                    return new LookupValue()
                    {
                        Name = ReplaceValueFormatPlaceholders(context, display_format, item),
                        Value = ReplaceValueFormatPlaceholders(context, output_format, item)
                    };
                }).OrderBy(lookup_value => lookup_value.Name).ToList() ?? new System.Collections.Generic.List<LookupValue>();

                return new LookupValuesResult(StatusCodes.Success, result_items);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new LookupValuesResult(StatusCodes.Error, $"LookupValuesAsync Ex: {ex.Message}");
            }
        }

        /// <summary>
        /// Replaces each {Property} placeholder with that property's value, e.g. "AccNo:{Number}"
        /// with Number "1-1000" gives "AccNo:1-1000"; text outside braces is kept and a null format
        /// yields an empty string.
        /// </summary>
        private static string ReplaceValueFormatPlaceholders(IContext context, string value_format, object query_object)
        {
            var evaluator = new MatchEvaluator(match =>
            {
                // Group 1 is the text between the braces, without the braces themselves.
                var lookup_property_name = match.Groups[1].Value;
                return GetObjectPropertyValueString(context, query_object, lookup_property_name);
            });

            return Regex.Replace(value_format ?? string.Empty, "\\{([^\\}]+)\\}", evaluator, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Reads a property path such as "BuyingDetails/ABN", with '/' splitting each step; a read
        /// failure is logged and yields null, so the placeholder becomes empty.
        /// </summary>
        private static string GetObjectPropertyValueString(IContext context, object input_object, string property_name)
        {
            object value = null;

            try
            {
                value = new InstancePropertyReader(property_name, new char[] { '/' }).ReadValue(input_object);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
            }

            // A null property value also gives null rather than text.
            return value?.ToString();
        }
    }
}
