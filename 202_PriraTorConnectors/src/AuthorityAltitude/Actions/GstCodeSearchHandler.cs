/*
 * Fetches GST code data for a search. The OData query's filter, order-by, top and skip go
 * unchanged to the client, and the Result collection from the response is returned.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;

using PriraTor.Connectors.AuthorityAltitude.OData;

namespace PriraTor.Connectors.AuthorityAltitude.Actions {
	internal class GstCodeSearchHandler : ISearchHandler<GstCodeData> {
		public async Task<IEnumerable<GstCodeData>> SearchAsync(AccountsPayableOcrClient client, ODataQuery odata_query, CancellationToken cancellation_token) {
			var response = await client.GetGstCodesAsync(odata_query.Filter, odata_query.OrderBy, odata_query.Top, odata_query.Skip, cancellation_token).ConfigureAwait(false);
			return response.Result;
		}
	}
}
