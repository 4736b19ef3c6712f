/*
 * Produces the list of quick add profiles as lookup values. A pooled connection is opened through
 * the connector, the client fetches the profiles, and each profile is mapped to a name and id pair
 * sorted by name. Connection and fetch failures, and any thrown exception, are returned as failure
 * results, and the connection is disposed in a finally block on every path.
 */
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.VelviNix.Ecm.Service.Actions;

/// <summary>
/// Lookup provider that retrieves the list of quick add profiles
/// </summary>
internal class QuickAddProfileLookupProvider : ILookup
{
    private readonly CmisConnector _connector;

    public QuickAddProfileLookupProvider(CmisConnector connector)
    {
        _connector = connector;
    }

    /// <summary>
    /// This lookup reads no settings, so none are registered.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        return true;
    }

    public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
    {
        IPooledConnection? connection = default;
        try
        {
            var (status, status_message) = _connector.CreateConnection(context, connection_settings, client_authorisation, out connection);
            if (status != StatusCodes.S_OK)
            {
                context.Logger.LogWarning(status_message);
                return new LookupValuesResult(status, status_message);
            }

            var client = connection.Instance;

            context.Logger.LogInformation($"Getting quick add profiles list");
            var result = client.GetQuickAddProfiles();
            if (!result.Success)
            {
                return new LookupValuesResult(StatusCodes.E_FAILURE, result.ErrorMessage);
            }

            // Each profile becomes Name = profile name and Value = its Id as text, ordered by
            // name. For example, profiles Zeta (7) and Alpha (3) give Alpha/"3" then Zeta/"7". A
            // null Value makes the whole chain null, which the next check replaces with an empty
            // list, so a successful fetch with no profiles returns an empty list rather than null.
            var lookups = result.Value?.Select(profile => new LookupValue { Name = profile.Name, Value = profile.Id.ToString() })
                .OrderBy(profile => profile.Name)
                .ToList();
            if (lookups is null)
                lookups = new List<LookupValue> { };

            return new LookupValuesResult(StatusCodes.S_OK, lookups);
        }
        catch (Exception ex)
        {
            // Any exception is logged in full and returned as E_FAILURE with only its message.
            context.Logger.LogWarning(ex, ex.ToString());
            return new LookupValuesResult(StatusCodes.E_FAILURE, ex.Message);
        }
        finally
        {
            // Disposes the connection on every exit, including a failed status and a caught
            // exception.
            if (connection != null)
                connection.Dispose();
        }
    }
}
