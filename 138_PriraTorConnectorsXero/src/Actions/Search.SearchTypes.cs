using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace PriraTor.Connectors.Xero.Actions
{
    internal partial class Search<TSearchResult>
    {
        /// <summary>The one search type this search offers: its handler's (e.g. "SearchAccounts", "Search for Accounts").</summary>
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token) =>
            Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, [new SearchType(_searchHandler.Id, _searchHandler.Name)]));
    }
}
