using System.Reflection;
using PriraTor.Connectors.IxmeVex.ApiClients;
using PriraTor.Connectors.IxmeVex.ApiClients.Models.Search;
using PriraTor.Connectors.IxmeVex.Common;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;
using ISettings = PriraTor.Connectors.Sdk.Service.ISettings;
using PriraTor.Connectors.Sdk.Extensions;

namespace PriraTor.Connectors.IxmeVex.Service.Actions;

/// <summary>
/// Runs the searches through the handler each registration hands in, capping the result count with the MaxResults
/// setting (written for the build: not shipped with this part; as the ZalsaRen connector's (124) SearchAction, with the
/// query conversion of this connector's client-side Search action).
/// </summary>
internal class SearchAction : ISearch
{
    private const string MAX_RESULTS = "MaxResults";

    private readonly Connector _connector;

    private readonly ISearchHandler _searchHandler;

    public SearchAction(Connector connector, ISearchHandler search_handler)
    {
        _connector = connector;
        _searchHandler = search_handler;
    }

    public bool SettingDefinitions(IContext context, ISettings search_settings)
    {
        // The default of 200 here must match the fallback in LoadSearchSettings.
        search_settings.AddTextSetting(MAX_RESULTS, "Max Results", "Specify the maximum number of results that search can return", TextBoxValidations.Integer, "200");
        return true;
    }

    private static SearchSettings LoadSearchSettings(ISettings action_settings)
    {
        return new SearchSettings
        {
            MaxResults = action_settings[MAX_RESULTS].ValueAsInt32(200)
        };
    }

    /// <summary>
    /// Builds a typed request from an And query: each filter's field is matched to a request property by name,
    /// ignoring case; filters with no matching property are skipped. Any other operator gives a request with default
    /// values, which lists everything.
    /// </summary>
    public static TRequest QueryConvert<TRequest>(SearchQuery search_query) where TRequest : BaseSearchRequest, new()
    {
        var request = new TRequest();

        if (search_query?.Operator != LogicalOperators.And)
            return request;

        var fields = typeof(TRequest).GetProperties().ToDictionary((PropertyInfo x) => x.Name.ToLowerInvariant(), (PropertyInfo x) => x.Name);

        foreach (var filter in search_query.Filters)
        {
            if (filter.FieldId != null && fields.TryGetValue(filter.FieldId.ToLowerInvariant(), out var property_name))
            {
                request.SetQueryValue(property_name, filter.Value);
            }
        }

        return request;
    }

    public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
    {
        return _searchHandler.GetSearchTypesAsync(context, connection_settings, client_authorisation, search_settings, cancellation_token);
    }

    public async Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings actions_settings, SearchQuery search_query, string parent_id, CancellationToken cancellation_token)
    {
        try
        {
            var search_settings = LoadSearchSettings(actions_settings);

            // MaxResults is handed to the client, which bounds how many results one search returns.
            var status_code = _connector.CreateClient(context, connection_settings, out var client, out var error_message, search_settings.MaxResults);
            if (status_code != StatusCodes.Success)
            {
                return new SearchNodesResult(status_code, error_message);
            }

            var (nodes, error) = await _searchHandler.Search(search_query, search_settings, client).ConfigureAwait(false);
            // When the handler reports an error, its nodes are not used.
            if (error != null)
            {
                return error;
            }

            return new SearchNodesResult(StatusCodes.Success, _searchHandler.NodeProperties, nodes);
        }
        catch (ApiException ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return new SearchNodesResult(ex.GetServiceStatusCode(), ex.Message);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return new SearchNodesResult(StatusCodes.Error, ex.Message);
        }
    }
}
