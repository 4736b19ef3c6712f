using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.WebApps.Connectors.Common.Lookups;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace PriraTor.Connectors.FinancialEdgeNxt.Actions
{
    /// <summary>
    /// Lookup provider for the <see cref="VendorSummary"/> entity.
    /// </summary>
    class VendorLookupProvider : LookupProviderBase<VendorSummary>
    {
        /// <inheritdoc />
        protected override string DefaultDisplayValueFormat => "{VendorName} - {CustomerNumber}";

        /// <inheritdoc />
        protected override string DefaultOutputValueFormat => $"{{{nameof(VendorSummary.VendorId)}}}";

        /// <summary>
        /// Initializes a new instance of the <see cref="VendorLookupProvider"/> class.
        /// </summary>
        /// <param name="connector">The connector.</param>
        public VendorLookupProvider(Connector connector) : base(connector)
        {
        }

        /// <inheritdoc />
        protected override async Task<IEnumerable<VendorSummary>> LookupItemsAsync(
            IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation,
            ISettings lookupSettings, int maxResults)
        {
            // Vendors come from the accounts payable service, so this uses the accounts payable
            // client.
            using (var client = Connector.CreateAccountsPayableClient(context, connectionSettings, clientAuthorisation))
            {
                // GetAllAsync requests pages by offset and limit until the service's reported
                // total or maxResults is reached, whichever comes first.
                // Awaited inside the using: the client must outlive the paging.
                return await CollectionUtil.GetAllAsync(async (offset, limit) =>
                {
                    // No search text is passed, so the lookup lists all vendors up to maxResults;
                    // lookup settings are not used.
                    var response = await client.ListVendorsAsync(offset, limit).ConfigureAwait(false);
                    // Count is the total reported by the service and decides whether another page
                    // is requested.
                    return new PageResult<VendorSummary>(response.Count, response.Value);
                }, maxResults);
            }
        }
    }
}
