/*
 * Fetches available purchase order lines from the accounts payable client by passing the OData
 * query's filter, ordering and paging straight through, then returns the response's result
 * collection.
 */
using PriraTor.Connectors.IxlevanAuthority.OData;
using Ixlevan.Authority.Purchases.WebApi;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Client.Actions;

internal class AvailablePurchaseOrderLineSearchHandler : ISearchHandler<AvailablePurchaseOrderData>
{
    public async Task<IEnumerable<AvailablePurchaseOrderData>> SearchAsync(AccountsPayableOcrClient client, ODataQuery odata_query, CancellationToken cancellation_token)
    {
        // ConfigureAwait(false) lets the continuation run without going back to the caller's
        // context, such as a UI thread.
        var response = await client.GetAvailablePurchaseOrdersAsync(odata_query.Filter, odata_query.OrderBy, odata_query.Top, odata_query.Skip, cancellation_token).ConfigureAwait(false);
        return response.Result;
    }
}
