/*
 * Supplies cost recovery task codes as lookup values. It builds an API client through the
 * connector, fetches the codes, turns each into a name and value pair, and returns them sorted by
 * name. A failed client creation or API response is passed back with its own status and message,
 * and any exception becomes an internal server error.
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


internal class LookupCostRecoveryTaskCodes : ILookup
{
    private readonly Connector _connector;

    public LookupCostRecoveryTaskCodes(Connector connector)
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
            // Lookups pass 0 as the final argument, where Search passes its configured result
            // limit.
            var create_result = _connector.CreateClient(context, connection_settings, client_authorisation, out var client, out var error, 0);
            if (create_result != StatusCodes.OK)
                return new LookupValuesResult(create_result, error);

            var taskcode_costrecovery_result = await client.TaskcodesCostRecoveryGetAsync().ConfigureAwait(false);
            if (!taskcode_costrecovery_result.Success)
                return new LookupValuesResult(taskcode_costrecovery_result.ToStatusCode(), taskcode_costrecovery_result.ErrorMessage);

            // Sorting is on the display name with the default string comparer, so codes sharing a
            // billing description end up next to each other.
            var lookup_values = taskcode_costrecovery_result.Value
                .Select(MakeLookupValue)
                .OrderBy(x => x.Name)
                .ToList();

            return new LookupValuesResult(StatusCodes.OK, lookup_values);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return new LookupValuesResult(StatusCodes.INTERNAL_SERVER_ERROR, ex.Message);
        }
    }


    private LookupValue MakeLookupValue(TaskCodeCostRecovery item)
    {
        var value = $"{item.TaskCodeId}";
        // For example, a billing description of Photocopying and a file-as name of Admin gives the
        // name Photocopying (Admin), while the value is the task code id as text.
        var name = item.BillingDescription + " (" + item.NameFileAs + ")";

        return new LookupValue
        {
            Name = name,
            Value = value
        };
    }
}
