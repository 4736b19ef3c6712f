/*
 * Supplies the firm's staff as lookup values. It builds an API client through the connector,
 * requests the staff list, and maps each member to a full name and a staff id. Failures from
 * client creation or the API come back with their own status and message, and exceptions are
 * logged as warnings and returned as internal server errors.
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


internal class LookupStaff : ILookup
{
    private readonly Connector _connector;

    public LookupStaff(Connector connector)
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
            // The final argument is 0 here, while Search passes its configured result limit.
            var create_result = _connector.CreateClient(context, connection_settings, client_authorisation, out var client, out var error, 0);
            if (create_result != StatusCodes.OK)
                return new LookupValuesResult(create_result, error);

            var staff_list_result = await client.FirmStaffGetAsync().ConfigureAwait(false);
            if (!staff_list_result.Success)
                return new LookupValuesResult(staff_list_result.ToStatusCode(), staff_list_result.ErrorMessage);

            // Entries keep the order the API returns them in; unlike the cost recovery lookup,
            // nothing is sorted.
            var lookup_values = staff_list_result.Value.StaffList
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


    private LookupValue MakeLookupValue(Staff staff_member)
    {
        return new LookupValue
        {
            Name = staff_member.FirstName + " " + staff_member.LastName,
            Value = staff_member.StaffId
        };
    }
}
