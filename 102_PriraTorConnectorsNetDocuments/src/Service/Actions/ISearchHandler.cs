/*
 * Service-side contract for a search handler. It adds its setting definitions, reports the search
 * types available for given connection, authorisation and search settings, exposes its node
 * properties, and runs a SearchQuery through a NetDocumentsClient.
 */
using PriraTor.Connectors.NetDocuments.ApiClients;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service.Actions;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.NetDocuments.Service.Actions
{
    interface ISearchHandler
    {
        void AppendSettingDefinitions(ISettings action_settings);

        Task<Sdk.Service.Actions.Search.GetSearchTypesResult> GetSearchTypesAsync(IContext context,
            ISettings connection_settings,
            ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token);

        NodeProperty[] NodeProperties { get; }
        /// <summary>
        /// Returns the matching nodes and a SearchNodesResult together as one tuple; both async
        /// members take a CancellationToken.
        /// </summary>
        Task<(IEnumerable<Sdk.Service.Actions.Search.SearchNode>, Sdk.Service.Actions.Search.SearchNodesResult)> Search(IContext context,
                NetDocumentsClient client,
                ISettings action_settings,
                Sdk.Service.Actions.Search.SearchQuery search_query,
                CancellationToken cancellation_token);
    }
}
