using Ixlevan.Authority.Purchases.WebApi;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Service.Actions
{
    /// <summary>
    /// Written for the build: what the service actions ask of their connector (the service Connector implements it):
    /// an API client made from the connection settings and the client's authorisation, with the status and message of
    /// a failure.
    /// </summary>
    internal interface IClientFactory
    {
        (StatusCodes, string) CreateApiClient<TClient>(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, out TClient api_client) where TClient : HttpClientBase;
    }

    /// <summary>
    /// Written for the build: one search type of the service SearchAction (its fields, and the search of its API list).
    /// </summary>
    internal interface ISearchHandler
    {
        Dictionary<string, NodeProperty> NodeProperties { get; }

        Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token);

        Task<SearchNodesResult> SearchNodesAsync(IContext context, AccountsPayableOcrClient client, SearchSettings settings, OData.ODataQuery odata_query, CancellationToken cancellation_token);
    }
}
