/*
 * Serves lookup lists from Xero for any item type. An ILookupHandler fetches the items and names
 * two of their properties, and each item becomes a name/value pair built from two format strings.
 * SettingDefinitions registers those formats, with defaults that pick the handler's name and ID
 * properties. LookupValuesAsync gets a client, reads the formats, runs the handler and maps every
 * item. Failures return as a LookupValuesResult status rather than an exception.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Xero.Library;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

//
// Generic Lookup action provider utilseing the ILookupHandler
// extension to retrive the data to search on.
//

namespace PriraTor.Connectors.Xero.Service.Actions
{
    /// <summary>
    /// TLookupResult must be a class with a parameterless constructor; the handler and the property
    /// extractor share that type.
    /// </summary>
    internal class Lookup<TLookupResult> : ILookup where TLookupResult : class, new()
    {
        //
        // Settings:
        //
        private const string DISPLAY_FORMAT = "DisplayFormat";
        /// <summary>
        /// Keys of the two settings, which LoadLookupOptions reads back by the same names.
        /// </summary>
        private const string OUTPUT_FORMAT = "OutputFormat";

        private readonly Connector _connector;
        private readonly ILookupHandler<TLookupResult> _lookupHandler;
        /// <summary>
        /// Resolves placeholder names to property values of TLookupResult; one instance is reused
        /// for every item.
        /// </summary>
        private readonly PropertyExtractor<TLookupResult> _propertyExtractor;

        public Lookup(Connector connector, ILookupHandler<TLookupResult> lookup_handler)
        {
            _connector = connector;

            _lookupHandler = lookup_handler;
            _propertyExtractor = new PropertyExtractor<TLookupResult>();
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // The defaults wrap the handler's property names in braces, for example
            // '{Description}' and '{Code}' for LookupCurrency. Unchanged, the display is the name
            // property and the output is the identifier.
            setting_definitions.AddTextSetting(
                name: DISPLAY_FORMAT,
                display_name: "Display Format" ,
                description: "Specify the format to use for the display value returned from the selected item.",
                validations: TextBoxValidations.Mandatory,
                default_value: "{" + _lookupHandler.NameModelField + "}"
            );

            setting_definitions.AddTextSetting(
                name: OUTPUT_FORMAT,
                display_name: "Output Format" ,
                description: "Specify the format to use for the output value returned from the selected item.",
                validations: TextBoxValidations.Mandatory,
                default_value: "{" + _lookupHandler.IdModelField + "}"
            );

            return true;
        }

        private LookupOptions LoadLookupOptions(IContext context, ISettings lookup_settings)
        {
            // A null value here is tolerated later, since ReplaceValueFormatPlaceholders treats it
            // as an empty format.
            return new LookupOptions()
            {
                DisplayFormat = lookup_settings[DISPLAY_FORMAT].Value,
                OutputFormat = lookup_settings[OUTPUT_FORMAT].Value
            };
        }

        public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
        {
            try
            {
                // Setup the Auth settings
                (ActionResult action_result, XeroClient client) = _connector.CreateApiClient(context, connection_settings, client_authorisation);

                // A failed client setup is passed on with its status and errors, and the handler
                // is not run.
                if (action_result.Status != StatusCodes.Success)
                {
                    return new LookupValuesResult(action_result.Status, action_result.Errors);
                }

                // Load the lookup options
                LookupOptions lookup_options = LoadLookupOptions(context, lookup_settings);

                // The handler decides which Xero call is made, and the list it returns is mapped
                // in the same order.
                IReadOnlyList<TLookupResult> items = await _lookupHandler.ExecuteLookupAsync(context, client).ConfigureAwait(continueOnCapturedContext: false);

                // Return the results
                IReadOnlyList<ILookupValue> results = MakeLookupValues(context.Logger, items, lookup_options);

                return new LookupValuesResult(StatusCodes.Success, results);
            }
            catch (UnauthorisedException exception)
            {
                // Unauthorised exceptions map to Unauthorized and any other exception maps to
                // Error, each carrying the exception message.
                context.Logger.LogWarning(exception, exception.ToString());

                return new LookupValuesResult(StatusCodes.Unauthorized, exception.Message);
            }
            catch (Exception exception)
            {
                context.Logger.LogWarning(exception, exception.ToString());

                return new LookupValuesResult(StatusCodes.Error, exception.Message);
            }
        }

        private IReadOnlyList<ILookupValue> MakeLookupValues(ILogger logger, IReadOnlyList<TLookupResult> items, LookupOptions lookup_options)
        {
            // Creates one LookupValue per item, in the handler's order. An empty list gives an
            // empty array, and ToArray evaluates both formats for every item at once.
            return items.Select(field => new LookupValue()
                            {
                                Name = ReplaceValueFormatPlaceholders(logger, lookup_options.DisplayFormat, field),
                                Value = ReplaceValueFormatPlaceholders(logger, lookup_options.OutputFormat, field),
                            })
                        .ToArray();
        }

        private string ReplaceValueFormatPlaceholders(ILogger logger, string value_format, TLookupResult query_object)
        {
            // A null format yields an empty string for every item.
            string output = value_format ?? "";

            MatchEvaluator match_value = (match) => 
            {
                return _propertyExtractor.ExtractProperty(logger, query_object, match.Groups[1].Value);
            };

            // Each '{Name}' with at least one character between the braces is replaced by what the
            // extractor returns for property Name. For example, '{Code} - {Description}' makes two
            // extractions per item, while '{}' and text outside braces stay as written.
            return Regex.Replace(output, @"\{([^\}]+)\}", match_value, RegexOptions.IgnoreCase);
        }
    }
}
