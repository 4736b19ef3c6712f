/*
 * Fetches a list of model objects through an ILookupHandler and turns each one into a display and
 * output pair by filling {Property} placeholders in two configurable format strings.
 * SettingDefinitions offers the two formats, with defaults built from the handler's name and ID
 * fields. LookupValuesAsync creates the client, runs the handler and passes the items to
 * MakeLookupValues, which fills both formats through PropertyExtractor. Failures are returned as
 * LookupValuesResult status codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Xero.Library;
using PriraTor.WebApps.Connectors.Common;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Lookup;
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Xero.Actions
{
    internal class Lookup<TLookupResult> : ILookup where TLookupResult : class, new()
    {
        private const string DISPLAY_FORMAT = "DisplayFormat";

        private const string OUTPUT_FORMAT = "OutputFormat";

        private readonly Connector _connector;

        private readonly ILookupHandler<TLookupResult> _lookupHandler;

        private readonly PropertyExtractor<TLookupResult> _propertyExtractor;


        public Lookup(Connector connector, ILookupHandler<TLookupResult> lookup_handler)
        {
            _connector = connector;
            _lookupHandler = lookup_handler;
            _propertyExtractor = new PropertyExtractor<TLookupResult>();
        }

        /// <summary>
        ///  Defines the display and output format settings for the lookup.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // For LookupCurrency the defaults become "{Description}" and "{Code}", so each
            // currency is shown by its description and yields its code.
            setting_definitions.AddTextSetting(DISPLAY_FORMAT, "Display Format", "Specify the format to use for the display value returned from the selected item.", TextBoxValidations.None, "{" + _lookupHandler.NameModelField + "}");
            setting_definitions.AddTextSetting(OUTPUT_FORMAT, "Output Format", "Specify the format to use for the output value returned from the selected item.", TextBoxValidations.None, "{" + _lookupHandler.IdModelField + "}");

            return true;
        }

        private LookupOptions LoadLookupOptions(IContext context, ISettings lookup_settings)
        {
            // Either value may be null; ReplaceValueFormatPlaceholders treats a null format as an
            // empty string.
            return new LookupOptions()
            {
                DisplayFormat = lookup_settings[DISPLAY_FORMAT].Value,
                OutputFormat = lookup_settings[OUTPUT_FORMAT].Value,
            };
        }

        public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
        {
            try
            {
                var (connection_status, client) = _connector.CreateApiClient(context, connection_settings, client_authorisation);
                // A failed connection keeps its status and errors, and the handler is not called.
                if (connection_status.Status != StatusCodes.Success)
                    return new LookupValuesResult(connection_status.Status, connection_status.Errors);

                var lookup_options = LoadLookupOptions(context, lookup_settings);
                var lookup_result = await _lookupHandler.ExecuteLookupAsync(context, client).ConfigureAwait(false);

                var lookup_values = MakeLookupValues(context.Logger, lookup_result, lookup_options);

                return new LookupValuesResult(StatusCodes.Success, lookup_values);
            }
            catch (UnauthorisedException e)
            {
                context.Logger.LogWarning(e, e.ToString());
                return new LookupValuesResult(StatusCodes.InvalidAuthorisation, e.Message);
            }
            catch (Exception e)
            {
                // Both catch blocks log at warning level; only UnauthorisedException maps to
                // InvalidAuthorisation, and everything else maps to ValidationFailed.
                context.Logger.LogWarning(e, e.ToString());
                return new LookupValuesResult(StatusCodes.ValidationFailed, e.Message);
            }
        }

        /// <summary>
        /// Produces one value per item in the handler's order, with each format evaluated
        /// separately per item; an empty list gives an empty array.
        /// </summary>
        private IReadOnlyList<ILookupValue> MakeLookupValues(ILogger logger, IReadOnlyList<TLookupResult> items, LookupOptions lookup_options)
        {
            var lookup_values = items
                .Select(field => new LookupValue
                {
                    Name = ReplaceValueFormatPlaceholders(logger, lookup_options.DisplayFormat, field),
                    Value = ReplaceValueFormatPlaceholders(logger, lookup_options.OutputFormat, field)
                })
                .ToArray();
            return lookup_values;
        }

        private string ReplaceValueFormatPlaceholders(ILogger logger, string value_format, TLookupResult query_object)
        {
            // A null format gives an empty string for every item.
            value_format = value_format ?? "";
            MatchEvaluator placeholder_replacement_function =
                (match) => _propertyExtractor.ExtractProperty(logger, query_object, match.Groups[1].Value);

            // Each {Name} is replaced by that property's text, and text outside braces is kept as
            // written. For example, "{Code} - {Description}" on a currency with Code "NZD" and
            // Description "New Zealand Dollar" gives "NZD - New Zealand Dollar". "{}" is left
            // unchanged, because the pattern needs at least one character between the braces.
            return Regex.Replace(value_format, @"\{([^\}]+)\}", placeholder_replacement_function, RegexOptions.IgnoreCase);
        }
    }
}
