using Ixlevan.Authority.Purchases.WebApi;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Client.Actions
{
    /// <summary>
    /// Written for the build: what the client actions ask of their connector (the client Connector implements it):
    /// an API client made from the connection settings, or false with the error logged for the user.
    /// </summary>
    internal interface IClientFactory
    {
        bool CreateApiClient<TClient>(IContext context, ISettings connection_settings, out TClient? api_client) where TClient : HttpClientBase;
    }

    /// <summary>
    /// Written for the build: one API search the client search, validation and table actions run (an OData query against one
    /// accounts-payable list).
    /// </summary>
    internal interface ISearchHandler<TDataModel>
    {
        Task<IEnumerable<TDataModel>> SearchAsync(AccountsPayableOcrClient client, OData.ODataQuery odata_query, CancellationToken cancellation_token = default);
    }
}
