/*
 * Serves searches for available purchase order totals by forwarding the OData filter, order, top
 * and skip values to the client's totals endpoint and returning what it yields.
 */
using PriraTor.Connectors.IxlevanAuthority.OData;
using Ixlevan.Authority.Purchases.WebApi;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Client.Actions;

internal class AvailablePurchaseOrderSearchHandler : ISearchHandler<AvailablePurchaseOrderTotalsData>
{
    public async Task<IEnumerable<AvailablePurchaseOrderTotalsData>> SearchAsync(AccountsPayableOcrClient client, ODataQuery odata_query, CancellationToken cancellation_token)
    {
        // Top and Skip page the results, so a caller can ask for, say, 20 rows after skipping 40.
        var response = await client.GetAvailablePurchaseOrdersTotalsAsync(odata_query.Filter, odata_query.OrderBy, odata_query.Top, odata_query.Skip, cancellation_token).ConfigureAwait(false);
        return response.Result;
    }
}
