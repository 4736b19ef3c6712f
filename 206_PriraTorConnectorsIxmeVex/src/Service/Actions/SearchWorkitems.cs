using PriraTor.Connectors.IxmeVex.ApiClients;
using PriraTor.Connectors.IxmeVex.ApiClients.Models.Search;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;

using NodeProperty = PriraTor.Connectors.Sdk.Service.Actions.NodeProperty;
using NodePropertyTypes = PriraTor.Connectors.Sdk.Service.Actions.NodePropertyTypes;

namespace PriraTor.Connectors.IxmeVex.Service.Actions
{
    internal class SearchWorkitems : ISearchHandler
    {
        /// <summary>
        /// Offers one search type, "Workitems", whose only fields are Employee Id and Matter Id,
        /// each filtered by equality alone.
        /// </summary>
        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            var filter_ops = new[] { FilterOperators.Equals };
            var Search_type = new SearchType("Workitems", "Workitems");
            var fields = new List<SearchField> { 
            
                new SearchField ("EmployeeId", "Employee Id", filter_ops),
                new SearchField ("MatterId", "Matter Id",   filter_ops),

            };

            Search_type.Fields.AddRange(fields);

            var Result = new GetSearchTypesResult(StatusCodes.Success, search_types: [Search_type]);

            return Task.FromResult(Result);
        }

        /// <summary>
        /// The query is converted to an invoice search, so the nodes returned are invoices rather
        /// than work items.
        /// </summary>
        public async Task<(IEnumerable<SearchNode>?, SearchNodesResult?)> Search(SearchQuery search_query, SearchSettings search_settings, IxmeVexClient client)
        {
            var request = SearchAction.QueryConvert<InvoiceSearchRequest>(search_query);

            var invoice_list = await client.InvoiceSearchAsync(request).ConfigureAwait(false);

            if (invoice_list.Success)
            {
                // The sequence is lazy, so the rows are projected only when the caller enumerates
                // it; a missing Value or Rows gives a null list.
                var List = invoice_list.Value?.Rows?.Select(invoice => new SearchNode
                {
                    Id = $"{invoice.Id}",
                    IsContainer = false,
                    Name = invoice.InvoiceNumber,
                    HasChildren = false,
                    Properties = new()
                    {
                        { "Id", $"{invoice.Id}" },
                        { "InvoiceNumber", invoice.InvoiceNumber },
                        { "InvoiceDate", invoice.InvoiceDate.ToString() }
                    },
                });

                return (List, null);
            }
            else
            {
                // Any unsuccessful API result is reported as ConnectionFailed, carrying the
                // client's error message.
                return (null, new SearchNodesResult(StatusCodes.ConnectionFailed, invoice_list.ErrorMessage));
            }


        }

        /// <summary>
        /// Keys and order here match the Properties dictionary built for each invoice node.
        /// </summary>
        public NodeProperty[] NodeProperties { get; } = [
            new NodeProperty ("Id", "Id", NodePropertyTypes.String),
                new NodeProperty ("InvoiceNumber", "Invoice Number", NodePropertyTypes.String),
                new NodeProperty ("InvoiceDate", "Invoice Date", NodePropertyTypes.String)
        ];
    }
}
