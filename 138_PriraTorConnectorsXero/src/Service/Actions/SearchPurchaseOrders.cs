/*
 * Search handler for Xero purchase orders. It logs the search, then passes the query expression
 * and result limit to the client's purchase order lookup with a fixed false third argument. Its
 * name field is the purchase order number, and its id field is PurchaseOrderID.
 */
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Validation;
using PriraTor.Connectors.Xero.Library;
using Microsoft.Extensions.Logging;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace PriraTor.Connectors.Xero.Service.Actions;

internal class SearchPurchaseOrders : ISearchHandler<PurchaseOrder> {
    public string Id => nameof(SearchPurchaseOrders);
    public string Name => "Search for Purchase Orders";
    public string NameModelField => nameof(PurchaseOrder.PurchaseOrderNumber);
    public string IdModelField => nameof(PurchaseOrder.PurchaseOrderID);

    public async Task<IReadOnlyList<PurchaseOrder>> ExecuteSearchAsync(IContext context, XeroClient client, SearchOptions search_params) {
        context.Logger.LogInformation("Searching Purchase Orders");
        IReadOnlyList<PurchaseOrder>? purchase_orders = await client.GetPurchaseOrdersAsync(
            search_params.QueryExpression,
            search_params.ResultsLimit,
            false
        ).ConfigureAwait(false);
        // The client's result is declared nullable and is returned unchanged, so callers may
        // receive null.
        return purchase_orders;
    }
}
