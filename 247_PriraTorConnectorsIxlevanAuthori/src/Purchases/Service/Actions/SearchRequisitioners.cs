/*
 * Exposes requisitioners as one flat, searchable node type. The search fields and each node's
 * Properties keys both come from one static three-entry table. The OData query is handed to the
 * client, and each returned requisitioner becomes a leaf node named by its RequisitionerName.
 */
using PriraTor.Connectors.IxlevanAuthority.OData;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Actions.Search.Filters;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Ixlevan.Authority.Purchases.WebApi;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Service.Actions
{
    internal class SearchRequisitioners : ISearchHandler
    {
        /// <summary>
        /// These keys must match the Properties keys built in SearchNodesAsync, or the returned
        /// columns and the nodes' values fall out of step.
        /// </summary>
        public static readonly Dictionary<string, NodeProperty> NODE_PROPERTIES = new Dictionary<string, NodeProperty>
        {
            { "RequisitionerId", new NodeProperty("RequisitionerId", "Id", NodePropertyTypes.Integer) },
            { "RequisitionerPosition", new NodeProperty("RequisitionerPosition", "Position", NodePropertyTypes.String) },
            { "RequisitionerName", new NodeProperty("RequisitionerName", "Name", NodePropertyTypes.String) }
        };

        public Dictionary<string, NodeProperty> NodeProperties => NODE_PROPERTIES;

        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            // The type id and its display name are the same string here.
            SearchType book = new SearchType("Requisitioner", "Requisitioner");
            IEnumerable<SearchField> fields = NODE_PROPERTIES.Values.Select(x => new SearchField(x.Id, x.DisplayName, SearchAction.GetFiltersFromType(x.Type)));
            book.Fields.AddRange(fields);

            return Task.FromResult(new GetSearchTypesResult(StatusCodes.Good, new[] { book }));
        }

        public async Task<SearchNodesResult> SearchNodesAsync(IContext context, AccountsPayableOcrClient client, SearchSettings settings, ODataQuery odata_query, CancellationToken cancellation_token)
        {
            context.Logger.LogInformation("Searching Requistioners");

            // Paging and filtering happen on the server through the forwarded OData values.
            ApiResponseListOfRequisitionerData result_data = await client.GetRequisitionersAsync(odata_query.Filter, odata_query.OrderBy, odata_query.Top, odata_query.Skip).ConfigureAwait(false);
            // If the response is null, its Status is null and not Ok, so this branch runs and
            // falls back to a single "Query error" message.
            if (result_data?.Status != ApiResponseListOfRequisitionerDataStatus.Ok)
                return new SearchNodesResult(StatusCodes.BadUnknownResponse, result_data?.Errors ?? new List<string> { "Query error" });

            List<NodeProperty> fields = NODE_PROPERTIES.Values.ToList();
            // If Result is null, the node list is empty rather than an error. The numeric id is
            // turned into text for both the node Id and its property. A null name or position is
            // kept as null.
            List<SearchNode> documents = result_data.Result?.Select(requisitioner => new SearchNode
            {
                Id = $"{requisitioner.RequisitionerId}",
                IsContainer = false,
                Name = requisitioner.RequisitionerName,
                HasChildren = false,
                Properties = new Dictionary<string, string>
                {
                    { "RequisitionerId", $"{requisitioner.RequisitionerId}" },
                        { "RequisitionerPosition", requisitioner.RequisitionerPosition },
                        { "RequisitionerName", requisitioner.RequisitionerName }
                }
            }).ToList() ?? new();

            return new SearchNodesResult(StatusCodes.Good, fields, documents);
        }
    }
}
