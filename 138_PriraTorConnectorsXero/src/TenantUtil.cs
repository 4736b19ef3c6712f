/*
 * Lists the Xero organisations the signed-in user has connected. It fetches the connections list
 * with the session's bearer token, then creates a XeroClient for each connection's tenant and
 * reads the organisation name. Each success becomes a TenantNameAndId, kept in connection order. A
 * tenant whose lookup fails is logged and left out, so the result can be shorter than the
 * connection list or empty. Failures of the connections request itself are not caught and reach
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using PriraTor.Connectors.Xero.Library;
using PriraTor.Connectors.Xero.Library.Model;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace PriraTor.Connectors.Xero;

public static class TenantUtil
{
    /// <summary>
    /// The name comes from the first organisation returned. An empty organisation list throws on
    /// the index, which the catch below turns into skipping that tenant.
    /// </summary>
    public static async Task<List<TenantNameAndId>> GetTenantNamesAndIds( Microsoft.Extensions.Logging.ILogger logger, IXeroSession session )
    {
        logger.LogInformation( "Getting connections list" );

        // NOTE: Personal Xero sign-in providers don't have any Xero tenants
        // Unable to check if BUSINESS TOKEN or PERSONAL TOKEN provided in connection state data

        var token       = await session.GetAccessTokenAsync( default ).ConfigureAwait( false );
        // A null token is still sent as the bearer value. The resulting non-200 response ends up
        // as an exception from GetConnectionsAsync.
        var connections = await GetConnectionsAsync( token ).ConfigureAwait( false );

        var tenants = new List<TenantNameAndId>();
        foreach ( var connection in connections )
        {
            try
            {
                logger.LogInformation( $"Getting organisation info for tenant id {connection.TenantId}" );
                var client = new XeroClient(logger, session, connection.TenantId);
                var organisations = await client.GetOrganisationsAsync().ConfigureAwait( false );
                tenants.Add( new TenantNameAndId
                             {
                                 Id = connection.TenantId,
                                 Name = organisations[0].Name
                             } );
            }
            catch ( Exception ex )
            {
                logger.LogWarning(ex, ex.ToString());
                // Cannot get organisation information, skip this tenant id.
            }
        }

        return tenants;
    }

    /// <summary>
    /// Creates and disposes a new HttpClient on every call. A 200 response body is deserialized
    /// into the Tenant list, and any other status throws HttpRequestException with the response
    /// body as its message.
    /// </summary>
    private static async Task<List<Tenant>> GetConnectionsAsync( string access_token )
    {
        using ( var http_client = new HttpClient() )
        {
            http_client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue( "Bearer", access_token );
            using ( var request_message = new HttpRequestMessage( HttpMethod.Get, "https://api.xero.com/connections" ) )
            {
                var result = await http_client.SendAsync( request_message ).ConfigureAwait( false );
                var json = await result.Content.ReadAsStringAsync().ConfigureAwait( false );
                if ( result.StatusCode == HttpStatusCode.OK )
                {
                    return JsonConvert.DeserializeObject<List<Tenant>>( json );
                }
                else
                {
                    var content = await result.Content.ReadAsStringAsync().ConfigureAwait( false );
                    throw new HttpRequestException( content );
                }
            }
        }
    }
}
