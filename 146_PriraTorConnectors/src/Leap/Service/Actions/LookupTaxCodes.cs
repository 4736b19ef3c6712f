/*
 * Supplies tax codes as lookup values. It builds an API client through the connector, fetches the
 * codes, and maps each to its description and id. A failed client creation or API call returns
 * that status and message, and an exception is logged as a warning and reported as an internal
 * server error with its message.
 */
namespace PriraTor.Connectors.Leap.Service.Actions;

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Leap.ApiClients.Models;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;


internal class LookupTaxCodes : ILookup
{
    private readonly Connector _connector;

    public LookupTaxCodes(Connector connector)
    {
        _connector = connector;
    }


    public bool SettingDefinitions(IContext context, ISettings browse_settings) { return true; }


    public async Task<LookupValuesResult> LookupValuesAsync(
        IContext context,
        ISettings connection_settings,
        ClientAuthorisation client_authorisation,
        ISettings lookup_settings,
        CancellationToken cancellation_token)
    {
        try
        {
            // Passes 0 as the final argument, as the other lookups do, whereas Search passes its
            // result limit.
            var create_result = _connector.CreateClient(context, connection_settings, client_authorisation, out var client, out var error, 0);
            if (create_result != StatusCodes.OK)
                return new LookupValuesResult(create_result, error);

            var tax_code_result = await client.TaxcodesGetAsync().ConfigureAwait(false);
            if (!tax_code_result.Success)
                return new LookupValuesResult(tax_code_result.ToStatusCode(), tax_code_result.ErrorMessage);

            // Codes stay in the order the API returns them in.
            var lookup_values = tax_code_result.Value
                .Select(MakeLookupValue)
                .ToList();

            return new LookupValuesResult(StatusCodes.OK, lookup_values);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return new LookupValuesResult(StatusCodes.INTERNAL_SERVER_ERROR, ex.Message);
        }
    }


    private LookupValue MakeLookupValue(TaxCode tax_code)
    {
        // The id becomes text through string interpolation and the description alone is the
        // display name, so two codes with the same description look alike in the list.
        var value = $"{tax_code.TaxCodeId}";
        var name = tax_code.TaxCodeDescription;

        return new LookupValue
        {
            Name = name,
            Value = value
        };
    }
}
