/*
 * Offers one Location search type and answers location searches by turning the caller's filters
 * into a service query string. GetSearchTypesAsync declares which fields and operators a filter
 * may use. SearchNodesAsync hands off to SearchLocationsAsync, which builds the query with
 * ConvertFilterToSearchString, runs it through a service client from the shared Connector and maps
 * each result to a search node that is not a container. Failures are caught in SearchNodesAsync
 * and returned as status codes instead of being thrown.
 */
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using HP.HPTRIM.ServiceModel;
using Microsoft.Extensions.Logging;
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Service.Actions;

internal class LocationSearchProvider(Connector connector) : Sdk.Service.Actions.ISearch
{
    private const string MAX_RESULTS = "MaxResults";

    private readonly Connector _connector = connector ?? throw new ArgumentNullException(nameof(connector));

    public bool SettingDefinitions(Sdk.Service.IContext context, Sdk.Service.ISettings search_settings)
    {
        // Registers a MaxResults setting that is checked as an integer and defaults to 200.
        search_settings.AddTextSetting(
            MAX_RESULTS,
            "Max Results",
            "Specify the maximum number of results that search can return",
            Sdk.Service.TextBoxValidations.Int,
            "200"
        );

        return true;
    }

    public Task<GetSearchTypesResult> GetSearchTypesAsync(Sdk.Service.IContext context, Sdk.Service.ISettings connection_settings, Sdk.Service.Authorisation.ClientAuthorisation client_authorisation, Sdk.Service.ISettings search_settings, CancellationToken cancellation_token)
    {
        // A filter on one of these fields carries the id as its FieldId, and that id is written
        // before the colon in the service query. The text fields accept only Contains, while uri
        // takes an exact Equal match.
        var locations = new SearchType("Location", "Location");
        
        locations.Fields.Add(new SearchField(
            id: "name", 
            name: "Name", 
            supportedOperators: [ FilterOperators.Contains ]
        ));
        
        locations.Fields.Add(new SearchField(
            id: "login", 
            name: "LoginName",
            supportedOperators: [ FilterOperators.Contains ]
        ));
        
        locations.Fields.Add(new SearchField(
            id: "email", 
            name: "EmailAddress", 
            supportedOperators: [ FilterOperators.Contains ]
        ));
        
        locations.Fields.Add(new SearchField(
            id: "id", 
            name: "IdNumber", 
            supportedOperators: [ FilterOperators.Contains ]
        ));

        locations.Fields.Add(new SearchField(
            id: "uri",
            name: "URI",
            supportedOperators: [ FilterOperators.Equal ]
        ));

        var search_types = new List<SearchType>
        {
            locations
        };

        return Task.FromResult(new GetSearchTypesResult(Sdk.Service.StatusCodes.OK, search_types));
    }

    public async Task<SearchNodesResult> SearchNodesAsync(Sdk.Service.IContext context, Sdk.Service.ISettings connection_settings, Sdk.Service.Authorisation.ClientAuthorisation client_authorisation, Sdk.Service.ISettings search_settings, SearchQuery search_query, string? parent_id, CancellationToken cancellation_token)
    {
        // The 401 filter must come before the general catch. An unauthorised reply becomes
        // AuthFailed, and anything else, including errors while building the client, becomes
        // ConnectorError with a prefixed message.
        try
        {
            var response = await SearchLocationsAsync(context, connection_settings, search_settings, search_query);
            return response;
        }
        catch (WebServiceException ex) when (ex.StatusCode == 401)
        {
            context.Logger.LogWarning(ex, "{exception}", ex);
            return new SearchNodesResult(Sdk.Service.StatusCodes.AuthFailed, ex.Message);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, "{exception}", ex);
            return new SearchNodesResult(Sdk.Service.StatusCodes.ConnectorError, "SearchNodesAsync Ex: " + ex.Message);
        }
    }

    private async Task<SearchNodesResult> SearchLocationsAsync(Sdk.Service.IContext context, Sdk.Service.ISettings connection_settings, Sdk.Service.ISettings search_settings, SearchQuery search_query)
    {
        var trim_client = _connector.CreateServiceClient(context, connection_settings);

        // Filters with empty values are dropped, and the rest are joined with " and ". For
        // example, name Contains "ann" plus login Contains "jb" gives "name:*ann* and login:*jb*".
        // When no filter has a value, Where is an empty string.
        var query = new LocationsRequest
        {
            Where = search_query.Filters.Where(
                i => !string.IsNullOrEmpty(i.Value)
            ).Select(
                i => ConvertFilterToSearchString(i)
            ).Join(" and "),

            Columns =
            {
                "Name",
                "EmailAddress",
                "IdNumber"
            }
        };

        var res = await trim_client.GetLocationsAsync(query);

        // A null Results collection gives an empty node list instead of an error.
        var search_nodes = new SearchNodesResult(Sdk.Service.StatusCodes.OK, new())
        {
            Nodes = (
                from record in res.Results ?? []
                select new SearchNode()
                {
                    // The location's Uri becomes the node id and is also kept as the Uri property.
                    Id = record.Uri.ToString(),
                    Name = record.FullFormattedName,
                    IsContainer = false,
                    Properties = new()
                    {
                        {"Name", record.FullFormattedName},
                        {"EmailAddress", record.EmailAddress},
                        {"IdNumber", record.IdNumber},
                        {"Uri", record.Uri.ToString()}
                    }
                }
            ).ToList()
        };

        return search_nodes;
    }

    /// <summary>
    /// Builds one "field:value" term. Equal appends the value unchanged (uri 42 gives "uri:42"),
    /// and Contains wraps it in asterisks, or writes a lone "*" when the value is empty. Any other
    /// operator leaves just "field:".
    /// </summary>
    private static string ConvertFilterToSearchString(Sdk.Service.Actions.Search.SearchFilter search_filter)
    {
        var filter_string = search_filter.FieldId + ":";

        switch (search_filter.Operator)
        {
            case FilterOperators.Equal:
                filter_string += search_filter.Value;
                break;

            case FilterOperators.Contains:
                filter_string += string.IsNullOrEmpty(search_filter.Value) 
                    ? "*" 
                    : ("*" + search_filter.Value + "*");
                break;
        }

        return filter_string;
    }
}
