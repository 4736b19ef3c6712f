/*
 * Fetches held invoice status codes. Only the cancellation token is passed to the client, so the
 * OData query's filter, ordering and paging have no effect on what is returned.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;

using PriraTor.Connectors.AuthorityAltitude.OData;

namespace PriraTor.Connectors.AuthorityAltitude.Actions {
	internal class HeldStatusCodeSearchHandler : ISearchHandler<HeldInvoiceStatusCodeData> {
		public async Task<IEnumerable<HeldInvoiceStatusCodeData>> SearchAsync(AccountsPayableOcrClient client, ODataQuery odata_query, CancellationToken cancellation_token) {
			var response = await client.GetHeldInvoiceStatusTypeCodesAsync(cancellation_token).ConfigureAwait(false);
			return response.Result;
		}
	}
}
