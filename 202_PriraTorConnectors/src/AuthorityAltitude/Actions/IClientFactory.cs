using Ixlevan.AuthorityAltitude.WebApi;
using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;
using PriraTor.Connectors.AuthorityAltitude.OData;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.AuthorityAltitude.Actions
{
    /// <summary>
    /// Written for the build: what the actions ask of their connector (Client.Connector implements it explicitly): an API
    /// client made from the connection settings, or false with the error logged for the user.
    /// </summary>
    internal interface IClientFactory
    {
        bool CreateApiClient<TClient>(IContext context, ISettings connection_settings, out TClient api_client) where TClient : HttpClientBase;
    }

    /// <summary>
    /// Written for the build: one accounts-payable list search the search, validation and table actions run (an OData query
    /// against the OCR API).
    /// </summary>
    internal interface ISearchHandler<TDataModel>
    {
        Task<IEnumerable<TDataModel>> SearchAsync(AccountsPayableOcrClient client, ODataQuery odata_query, CancellationToken cancellation_token);
    }
}
