using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.Xero.Service.Actions;

internal partial class Search<TSearchResult>
{
    /// <summary>The one search type this search offers: its handler's (e.g. "SearchAccounts", "Search for Accounts").</summary>
    public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token) =>
        Task.FromResult(new GetSearchTypesResult(StatusCodes.Success, [new SearchType(_searchHandler.Id, _searchHandler.Name)]));
}
