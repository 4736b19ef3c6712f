/*
 * Exposes purchase orders as one flat, searchable node type. GetSearchTypesAsync builds the search
 * fields from the static property table. SearchNodesAsync turns each order the client returns into
 * a leaf node whose Properties keys match that same table. A field added to the table must also be
 * filled in the Properties dictionary below.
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
    internal class SearchPurchaseOrders : ISearchHandler
    {
        /// <summary>
        /// Each key equals its NodeProperty's id, and each property's Type decides which filters
        /// its search field offers.
        /// </summary>
        public static readonly Dictionary<string, NodeProperty> NODE_PROPERTIES = new Dictionary<string, NodeProperty>
        {
            { "OrderId", new NodeProperty("OrderId", "Order ID", NodePropertyTypes.Integer) },
            { "CreditorId", new NodeProperty("CreditorId", "Creditor ID", NodePropertyTypes.Integer) },
            { "Description", new NodeProperty("Description", "Description", NodePropertyTypes.String) },
            { "OrderTotalGstInclusive", new NodeProperty("OrderTotalGstInclusive", "Total Amount (inc. GST)", NodePropertyTypes.Integer) },
            { "OutstandingValueGstInclusive", new NodeProperty("OutstandingValueGstInclusive", "Amount Outstanding (inc. GST)", NodePropertyTypes.Integer) },
            { "OutstandingGst", new NodeProperty("OutstandingGst", "GST Outstanding", NodePropertyTypes.Integer) }
        };

        public Dictionary<string, NodeProperty> NodeProperties => NODE_PROPERTIES;

        public Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings search_settings, CancellationToken cancellation_token)
        {
            SearchType book = new SearchType("PurchaseOrder", "Purchase Order");
            // GetFiltersFromType picks the filters from the property type, so Integer fields such
            // as OrderId get a different filter set from String fields.
            IEnumerable<SearchField> fields = NODE_PROPERTIES.Values.Select(x => new SearchField(x.Id, x.DisplayName, SearchAction.GetFiltersFromType(x.Type)));
            book.Fields.AddRange(fields);

            return Task.FromResult(new GetSearchTypesResult(StatusCodes.Good, new[] { book }));
        }

        public async Task<SearchNodesResult> SearchNodesAsync(IContext context, AccountsPayableOcrClient client, SearchSettings settings, ODataQuery odata_query, CancellationToken cancellation_token)
        {
            context.Logger.LogInformation("Searching Purchase Orders");

            // The OData filter, ordering and paging values are forwarded unchanged, so the server
            // does the filtering and paging.
            ApiResponseListOfAvailablePurchaseOrderTotalsData result_data = await client.GetAvailablePurchaseOrdersTotalsAsync(odata_query.Filter, odata_query.OrderBy, odata_query.Top, odata_query.Skip).ConfigureAwait(false);
            // A null response has a null Status, which is not Ok, so it also returns here. The
            // response's Errors are passed on, or a single "Query error" if they are missing.
            if (result_data?.Status != ApiResponseListOfAvailablePurchaseOrderTotalsDataStatus.Ok)
                return new SearchNodesResult(StatusCodes.BadUnknownResponse, result_data?.Errors ?? new List<string> { "Query error" });

            List<NodeProperty> fields = NODE_PROPERTIES.Values.ToList();
            // A null Result list gives an empty node list. Interpolating a null value yields an
            // empty string, while Description is stored as is and may be null.
            List<SearchNode> documents = result_data.Result?.Select(purchase_order => new SearchNode
            {
                Id = $"{purchase_order.OrderId}",
                IsContainer = false,
                Name = purchase_order.Description,
                HasChildren = false,
                Properties = new Dictionary<string, string>
                {
                    { "OrderId", $"{purchase_order.OrderId}" },
                    { "CreditorId", $"{purchase_order.CreditorId}" },
                    { "Description", purchase_order.Description },
                    { "OrderTotalGstInclusive", $"{purchase_order.OrderTotalGstInclusive}" },
                    { "OutstandingValueGstInclusive", $"{purchase_order.OutstandingValueGstInclusive}" },
                    { "OutstandingGst", $"{purchase_order.OutstandingGst}" }
                }
            }).ToList() ?? new();

            // The property table goes back with the nodes so the caller can label each Properties
            // entry.
            return new SearchNodesResult(StatusCodes.Good, fields, documents);
        }
    }
}
