/*
 * Fetches invoice data for a search. The OData query's filter, order-by, top and skip go unchanged
 * to GetInvoicesAsync, and the response's Result collection is returned directly.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Ixlevan.AuthorityAltitude.WebApi.AccountsPayable;

using PriraTor.Connectors.AuthorityAltitude.OData;

namespace PriraTor.Connectors.AuthorityAltitude.Actions {
  internal class InvoiceSearchHandler : ISearchHandler<InvoiceData> {
    public async Task<IEnumerable<InvoiceData>> SearchAsync(AccountsPayableOcrClient client, ODataQuery odata_query, CancellationToken cancellation_token) {
      var response = await client.GetInvoicesAsync(odata_query.Filter, odata_query.OrderBy, odata_query.Top, odata_query.Skip, cancellation_token).ConfigureAwait(false);
      return response.Result;
    }
  }
}
