/*
 * Fetches available purchase order totals for a search. The OData query's filter, order-by, top
 * and skip go unchanged to GetAvailablePurchaseOrdersTotalsAsync, and the Result collection from
 * the response is returned directly.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;

using PriraTor.Connectors.AuthorityAltitude.OData;

namespace PriraTor.Connectors.AuthorityAltitude.Actions {
	internal class AvailablePurchaseOrderSearchHandler : ISearchHandler<AvailablePurchaseOrderTotalsData> {
		public async Task<IEnumerable<AvailablePurchaseOrderTotalsData>> SearchAsync(AccountsPayableOcrClient client, ODataQuery odata_query, CancellationToken cancellation_token) {
			var response = await client.GetAvailablePurchaseOrdersTotalsAsync(odata_query.Filter, odata_query.OrderBy, odata_query.Top, odata_query.Skip, cancellation_token).ConfigureAwait(false);
			return response.Result;
		}
	}
}
