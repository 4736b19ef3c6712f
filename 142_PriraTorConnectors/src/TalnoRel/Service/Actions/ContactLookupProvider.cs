/*
 * Looks up a single contact by the text in the SearchFilter setting and returns it as one
 * formatted lookup value. LookupValuesAsync fetches the contact and maps a missing contact to
 * ErrObjectsNotFound. SerializeToResultList then wraps the single value built by
 * CreateLookupValueFromContact. The OutputFormat setting lists pipe-separated items; each is
 * either ID or a property path read from the contact's attributes. The resolved values are joined
 * with a double pipe.
 */
using PriraTor.Connectors.TalnoRel.Api.Models;
using PriraTor.Connectors.TalnoRel.Api.Models.Responses;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Shared.Core;

using Microsoft.Extensions.Logging;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace PriraTor.Connectors.TalnoRel.Service.Actions;

internal class ContactLookupProvider : ILookup
{
    private const string SEARCH_FILTER = "SearchFilter";
    private const string OUTPUT_FORMAT = "OutputFormat";

    private readonly Connector _connector;

    public ContactLookupProvider(Connector connector) => _connector = connector;

    /// <summary>
    /// Declares the two free-text settings read by name in LookupValuesAsync, with no validation
    /// and empty defaults.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings lookup_settings)
    {
        lookup_settings.AddTextSetting(SEARCH_FILTER, "Filter", "ID or ABN of the contact.", TextBoxValidations.None, "");
        lookup_settings.AddTextSetting(OUTPUT_FORMAT, "Format", "Output format", TextBoxValidations.None, "");

        return true;
    }

    /// <summary>
    /// Runs the lookup and turns any exception into ErrProvider; that includes a null output
    /// format, because Split in CreateLookupValueFromContact would then throw inside this try.
    /// </summary>
    public async Task<LookupValuesResult> LookupValuesAsync(IContext context,
                                                            ISettings connection_settings,
                                                            PriraTor.Connectors.Sdk.Service.Authorisation.ClientAuthorisation client_authorisation,
                                                            ISettings lookup_settings,
                                                            CancellationToken cancellation_token)
    {
        try
        {
            context.Logger.LogInformation("Searching for contact ID " + lookup_settings[SEARCH_FILTER].Value);
            using var client = _connector.CreatePrimeClient(context, connection_settings);

            var contact = await client.GetContactByIdOrAbn(lookup_settings[SEARCH_FILTER].Value, cancellation_token).ConfigureAwait(false);

            // A contact that is not found is reported as ErrObjectsNotFound, not as an empty Ok
            // list.
            if (contact == null)
            {
                return new LookupValuesResult(StatusCodes.ErrObjectsNotFound, "Could not find contact with ID " + lookup_settings[SEARCH_FILTER].Value);
            }

            context.Logger.LogInformation("Formatting search results");
            var lookupValues = SerializeToResultList(contact, lookup_settings[OUTPUT_FORMAT].Value, context.Logger);

            return new LookupValuesResult(StatusCodes.Ok, lookupValues);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return new LookupValuesResult(StatusCodes.ErrProvider, ex.Message);
        }
    }

    /// <summary>
    /// Always produces a list of exactly one value, since a contact lookup yields at most one
    /// match.
    /// </summary>
    private LookupValueList SerializeToResultList(Contact contact, string output_format, ILogger logger)
    {
        logger.LogInformation("Prime: Using output format: {OutputFormat}", output_format);

        var lookupValue = CreateLookupValueFromContact(contact, output_format, logger);

        var lookupValues = new LookupValueList
        {
            lookupValue
        };

        return lookupValues;
    }

    private static LookupValue CreateLookupValueFromContact(Contact contact, string output_format, ILogger logger)
    {
        var outputItems = output_format.Split('|')
                                .Select(x => x.Trim())
                                .ToArray();

        var outputValues = new List<string>();
        foreach (var item in outputItems)
        {
            logger.LogInformation("Prime: Using output item: {PropertyName}", item);
            // ID is matched case-insensitively and taken from the contact itself, not from its
            // attributes.
            if (item.Equals("ID", StringComparison.CurrentCultureIgnoreCase))
            {
                outputValues.Add(contact.Id);
                continue;
            }

            var value = GetPropertyValueOrNull(contact.Attributes, item, logger);

            // Any path that fails to resolve or yields an empty string contributes "N/A", so the
            // number of segments always matches the number of format items.
            if (string.IsNullOrEmpty(value))
            {
                outputValues.Add("N/A");
            }
            else
            {
                outputValues.Add(value);
            }
        }

        var formattedValue = string.Join("||", outputValues);

        logger.LogInformation("Prime: final item: {FormattedValue}", formattedValue);
        return new LookupValue
        {
            Name = formattedValue,
            Value = formattedValue
        };
    }

    /// <summary>
    /// Reads a property path from the attributes object and converts the result to a string; any
    /// exception, such as an unknown path, is logged and becomes null.
    /// </summary>
    private static string GetPropertyValueOrNull(ContactAttributes contact_attributes, string property_path, ILogger logger)
    {
        try
        {
            var reader = new InstancePropertyReader(property_path);
            return Convert.ToString(reader.ReadValue(contact_attributes));
        }
        catch (Exception ex)
        {
            logger.LogWarning("Could not find property {PropertyPath}. Ex={Exception}", property_path, ex);
            return null;
        }
    }
}
