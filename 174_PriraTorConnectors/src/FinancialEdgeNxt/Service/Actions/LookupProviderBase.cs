/*
 * Base template for lookups that fetch a list of entities and turn each one into a display name
 * and a stored value by filling "{Property}" placeholders. SettingDefinitions registers the two
 * format strings and a maximum result count, using defaults that each subclass supplies.
 * LookupValuesAsync reads those settings and calls the abstract LookupItemsAsync to get the items.
 * It formats every item through ReplaceValueFormatPlaceholders and returns the list sorted by
 * display name. HTTP 401 and 403 failures from the SKY API, and any other exception, are turned
 * into status results instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt.Service.Actions
{
    abstract class LookupProviderBase<TEntity> : ILookup
    {

        #region field constants

        /// <summary>
        /// These keys connect the settings registered in SettingDefinitions to the values read in
        /// LookupValuesAsync.
        /// </summary>
        const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
        const string OUTPUT_VALUE_FORMAT = "OutputValueFormat";
        const string MAX_RESULTS = "MaxResults";

        #endregion

        #region properties

        protected Connector Connector { get; }

        /// <summary>
        /// Serves as the setting's default value and also appears as the example in its help text.
        /// </summary>
        protected abstract string DefaultDisplayValueFormat { get; }

        protected abstract string DefaultOutputValueFormat { get; }

        #endregion

        #region constructors

        public LookupProviderBase(Connector connector)
        {
            Connector = connector;
        }

        #endregion

        #region operations

        /// <summary>
        /// max_results is passed in as an upper bound only. The base never truncates what comes
        /// back, so an implementation that ignores it returns every item.
        /// </summary>
        protected abstract Task<IEnumerable<TEntity>> LookupItemsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, int max_results);

        public virtual bool SettingDefinitions(IContext context, ISettings lookup_settings)
        {
            lookup_settings.AddTextSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", $"Specify the format to use for the display value returned from the selected item (ie. \"{DefaultDisplayValueFormat}\")", TextBoxValidations.None, DefaultDisplayValueFormat);
            lookup_settings.AddTextSetting(OUTPUT_VALUE_FORMAT, "Output Value Format", $"Specify the format to use for the output value returned from the selected item (ie. \"{DefaultOutputValueFormat}\")", TextBoxValidations.None, DefaultOutputValueFormat);
            // The default is the text "200", validated as an integer. LookupValuesAsync also
            // passes 200 as its own fallback.
            lookup_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that the lookup can return", TextBoxValidations.Integer, "200");
            return true;
        }

        public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
        {
            try
            {
                string display_format = lookup_settings[DISPLAY_VALUE_FORMAT].Value;
                string output_format = lookup_settings[OUTPUT_VALUE_FORMAT].Value;
                int max_results = lookup_settings[MAX_RESULTS].ValueAsInt32(200);

                context.Logger.LogInformation($"Looking up {typeof(TEntity).Name} items");

                IEnumerable<TEntity> lookup_items = await LookupItemsAsync(context, connection_settings, client_authorisation, lookup_settings, max_results).ConfigureAwait(false);
                // A null sequence is logged as 0 results and becomes an empty list below, rather
                // than causing an error.
                context.Logger.LogInformation($"Lookup returned {lookup_items?.Count() ?? 0} result(s)");

                // Each placeholder is replaced with the item's property. For example,
                // "{AccountNumber} - {Description}" with AccountNumber 1000 and Description Cash
                // gives the name "1000 - Cash". The list is then sorted by Name using the default
                // culture-aware string comparer.
                List<LookupValue> lookup_values = lookup_items?.Select(item => new LookupValue { Name = ReplaceValueFormatPlaceholders(context.Logger, display_format, item), Value = ReplaceValueFormatPlaceholders(context.Logger, output_format, item) })
                                                               .OrderBy(lookup_value => lookup_value.Name)
                                                               .ToList()
                                                  ?? new List<LookupValue>();

                return new LookupValuesResult(StatusCodes.OK, lookup_values);
            }
            catch (Blackbaud.SkyApi.HttpClientException httpException) when (httpException.StatusCode == 401)
            {
                // The exception filter routes only status 401 here, and it maps to
                // UNAUTHORISED_UNAUTHENTICATED.
                context.Logger.LogWarning(httpException, $"{httpException}");
                return new LookupValuesResult(StatusCodes.UNAUTHORISED_UNAUTHENTICATED, $"LookupValuesAsync Ex: {httpException.Message}");
            }
            catch (Blackbaud.SkyApi.HttpClientException httpException) when (httpException.StatusCode == 403)
            {
                // Status 403 maps to UNAUTHORISED_UNAUTHORISED.
                context.Logger.LogWarning(httpException, $"{httpException}");
                return new LookupValuesResult(StatusCodes.UNAUTHORISED_UNAUTHORISED, $"LookupValuesAsync Ex: {httpException.Message}");
            }
            catch (Exception ex)
            {
                // Any other failure, including one thrown by a subclass's LookupItemsAsync,
                // becomes an ERROR result carrying the exception message.
                context.Logger.LogWarning(ex, $"{ex}");
                return new LookupValuesResult(StatusCodes.ERROR, $"LookupValuesAsync Ex: {ex.Message}");
            }
        }

        private static string ReplaceValueFormatPlaceholders(Microsoft.Extensions.Logging.ILogger context, string value_format, object query_object)
        {
            // Captures the text between a "{" and the next "}". For example, "{VendorId}" yields
            // "VendorId". A "{" with no closing brace is left as literal text.
            string pattern = @"\{([^\}]+)\}";
            // A null format becomes an empty string, so a missing format setting gives an empty
            // name or value instead of an exception.
            string actualized_value = value_format ?? "";
            return Regex.Replace(actualized_value, pattern, (match) => GetObjectPropertyValueString(context, query_object, match.Groups[1].Value), RegexOptions.IgnoreCase);
        }

        private static string GetObjectPropertyValueString(Microsoft.Extensions.Logging.ILogger logger, object input_object, string property_name)
        {
            object output_value = null;
            try
            {
                // The placeholder text is passed to the reader as the property name, with '/'
                // given as its separator character.
                output_value = new InstancePropertyReader(property_name, new[] { '/' }, false).ReadValue(input_object);
            }
            catch (Exception ex)
            {
                // A failed read is logged and leaves the result null. The evaluator's null then
                // adds nothing, so only that one placeholder comes out blank.
                logger.LogWarning(ex, $"{ex}");
            }
            return output_value?.ToString();
        }

        #endregion

    }
}
