/*
 * Fetches available purchase order data for a search. The OData query's filter, order-by, top and
 * skip go unchanged to GetAvailablePurchaseOrdersAsync, and the response's Result collection is
 * returned as is.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;

using PriraTor.Connectors.AuthorityAltitude.OData;

namespace PriraTor.Connectors.AuthorityAltitude.Actions {
	internal class AvailablePurchaseOrderLineSearchHandler : ISearchHandler<AvailablePurchaseOrderData> {
		public async Task<IEnumerable<AvailablePurchaseOrderData>> SearchAsync(AccountsPayableOcrClient client, ODataQuery odata_query, CancellationToken cancellation_token) {
			var response = await client.GetAvailablePurchaseOrdersAsync(odata_query.Filter, odata_query.OrderBy, odata_query.Top, odata_query.Skip, cancellation_token).ConfigureAwait(false);
			return response.Result;
		}
	}
}
