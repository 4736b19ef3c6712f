/*
 * Exposes invoice search to the connector SDK. GetSearchTypesAsync advertises one "Invoices"
 * search type with three fields, each filtered with Like. Search converts an incoming SearchQuery
 * into an InvoiceSearchRequest, calls the IxmeVex client and maps each returned row to a leaf
 * SearchNode. The property keys written into each node match the names declared in NodeProperties.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.IxmeVex.ApiClients;
using PriraTor.Connectors.IxmeVex.ApiClients.Models;
using PriraTor.Connectors.IxmeVex.ApiClients.Models.Search;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using ISettings = PriraTor.Connectors.Sdk.Service.ISettings;

namespace PriraTor.Connectors.IxmeVex.Service.Actions
{
    internal class SearchInvoices : ISearchHandler
    {
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings,
            ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            SearchType matterSearchType = new SearchType("Invoices", "Invoices");
            SearchField search_keyword = new SearchField("InvoiceNumber", "Invoice Number",
                new[] { FilterOperators.Like });
            SearchField matter_id_keyword = new SearchField("MatterId", "Matter Id",
                new[] { FilterOperators.Like });
            SearchField status_search = new SearchField("Statuses", "Statuses",
                new[] { FilterOperators.Like });
            // The field ids InvoiceNumber, MatterId and Statuses are the keys a query can filter
            // on.
            var fields = new List<SearchField>() { search_keyword, matter_id_keyword, status_search };
            matterSearchType.Fields.AddRange(fields);
            var matter_search_type = new[] { matterSearchType };

            // Nothing is awaited, so the result is returned as an already-completed task.
            return Task.FromResult(new GetSearchTypesResult(StatusCodes.SUCCESS, search_types: matter_search_type));
        }

        public async Task<(IEnumerable<SearchNode>, SearchNodesResult)> Search(SearchQuery search_query,
            SearchSettings search_settings, IxmeVexClient client)
        {
            var search = SearchAction.QueryConvert<InvoiceSearchRequest>(search_query);
            var search_results = await client.InvoiceSearchAsync(search).ConfigureAwait(false);
            if (search_results.Success)
            {
                // Select is deferred, so the projection runs only when the caller enumerates the
                // nodes. Each node is a leaf with no children, and its Id holds the invoice id as
                // text.
                return (search_results.Value.Rows.Select(invoice => new SearchNode
                {
                    Id = $"{invoice.Id}",
                    IsContainer = false,
                    Name = invoice.InvoiceNumber,
                    HasChildren = false,
                    Properties = new Dictionary<string, string>() { { "Id", $"{invoice.Id}" }, { "MatterId", $"{invoice.MatterId}" }, { "InvoiceNumber", invoice.InvoiceNumber }, { "InvoiceDate", invoice.InvoiceDate.ToString() } },
                }), null);
            }

            // On failure the node sequence is null and the client's error message goes into an
            // ERROR result. On success the result slot is null instead.
            return (null, new SearchNodesResult(StatusCodes.ERROR, search_results.ErrorMessage));
        }

        /// <summary>
        /// Lists the four string properties each node carries. Their names must match the
        /// dictionary keys built in Search.
        /// </summary>
        public NodeProperty[] NodeProperties { get; } = {
            new NodeProperty("Id", "Id", NodePropertyTypes.String),
            new NodeProperty("MatterId", "Matter Id", NodePropertyTypes.String),
            new NodeProperty("InvoiceNumber", "Invoice Number", NodePropertyTypes.String),
            new NodeProperty("InvoiceDate", "Invoice Date", NodePropertyTypes.String),
        };
    }
}
