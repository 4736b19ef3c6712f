using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.WebApps.Connectors.Common.Searches;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt.Actions
{
    /// <summary>
    /// Search provider for the <see cref="VendorSummary"/> search type.
    /// </summary>
    class VendorSearchProvider : SearchProviderBase<VendorSummary>
    {
        /// <inheritdoc />
        protected override string SearchTypeName => "Vendor";

        /// <inheritdoc />
        protected override string[] DefaultDisplayFields => new[] { "VendorName", "CustomerNumber" };

        /// <inheritdoc />
        protected override string[] DefaultOutputFields => new[] { "VendorId" };

        /// <inheritdoc />
        protected override string EntityIdPropertyName => nameof(VendorSummary.VendorId);

        /// <summary>
        /// Initializes a new instance of the <see cref="VendorSearchProvider"/> class.
        /// </summary>
        /// <param name="connector">The connector.</param>
        public VendorSearchProvider(Connector connector) : base(connector)
        {
        }

        /// <inheritdoc />
        protected override async Task<IEnumerable<VendorSummary>> SearchItemsAsync(
            IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation,
            string searchText, int maxResults)
        {
            // Vendors come from the accounts payable service, so this uses the accounts payable
            // client rather than the general ledger client.
            using (var client = Connector.CreateAccountsPayableClient(context, connectionSettings, clientAuthorisation))
            {
                // GetAllAsync requests pages by offset and limit until the service's reported
                // total or maxResults is reached, whichever comes first.
                // Awaited inside the using: the client must outlive the paging.
                return await CollectionUtil.GetAllAsync(async (offset, limit) =>
                {
                    // The search text filters the vendor list on the service side.
                    var response = await client.ListVendorsAsync(offset, limit, searchText).ConfigureAwait(false);
                    // Count is the total number of matches reported by the service, not the size
                    // of this page; GetAllAsync uses it to decide whether to request more.
                    return new PageResult<VendorSummary>(response.Count, response.Value);
                }, maxResults);
            }
        }
    }
}
