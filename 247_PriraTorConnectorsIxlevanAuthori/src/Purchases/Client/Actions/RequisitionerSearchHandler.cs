/*
 * Fetches one page of requisitioners by passing the OData query's filter, ordering, Top and Skip
 * unchanged to the client, then returns the response's result list.
 */
using Ixlevan.Authority.Purchases.WebApi;
using PriraTor.Connectors.IxlevanAuthority.OData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.IxlevanAuthority.Purchases.Client.Actions
{
    /// <summary>
    /// Implements required functionality for searching requisitioners.
    /// </summary>
    internal class RequisitionerSearchHandler : ISearchHandler<RequisitionerData>
    {
        /// <summary>
        /// No paging loop is run here, so only the single page chosen by the caller's Top and Skip
        /// is returned, and exceptions from the client pass through to the caller.
        /// </summary>
        public async Task<IEnumerable<RequisitionerData>> SearchAsync(AccountsPayableOcrClient client,
                                                                      ODataQuery odata_query,
                                                                      CancellationToken cancellation_token)
        {
            var reqests_response = await client.GetRequisitionersAsync(
                                         odata_query.Filter,
                                         odata_query.OrderBy,
                                         odata_query.Top,
                                         odata_query.Skip,
                                         cancellation_token).ConfigureAwait(false);

            return reqests_response.Result;
        }
    }
}
