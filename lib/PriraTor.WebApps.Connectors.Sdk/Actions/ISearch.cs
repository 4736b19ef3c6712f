using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace PriraTor.WebApps.Connectors.Sdk.Actions
{
    /// <summary>
    /// Both calls share search_settings, so one settings set covers listing types and searching.
    /// </summary>
    public interface ISearch : IActionProvider
    {
        Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token);

        /// <summary>
        /// Takes a SearchQuery and a parent_id on top of the arguments GetSearchTypesAsync
        /// receives.
        /// </summary>
        Task<SearchNodesResult> SearchNodesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, SearchQuery search_query, string parent_id, CancellationToken cancellation_token);
    }
}
