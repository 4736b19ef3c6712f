using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using SkyApiAccountsPayable = Blackbaud.SkyApi.AccountsPayable;

namespace PriraTor.Connectors.FinancialEdgeNxt.Service.Actions
{
    /// <summary>
    /// A lookup provider that calls the accounts payable "List Vendors" API method to lookup vendor records.
    /// </summary>
    class VendorLookupProvider : LookupProviderBase<SkyApiAccountsPayable.VendorSummary>
    {

        #region defaults

        /// <summary>
        /// Users see the vendor name with its customer number, while VendorId is what gets output.
        /// </summary>
        protected override string DefaultDisplayValueFormat => "{VendorName} - {CustomerNumber}";

        protected override string DefaultOutputValueFormat => "{VendorId}";

        #endregion

        #region constructors

        public VendorLookupProvider(Connector connector)
            : base(connector)
        {
        }

        #endregion

        #region operations

        /// <summary>
        /// The client is disposed when this method returns, which happens before the returned
        /// paging task finishes, so later pages run against a disposed client.
        /// </summary>
        protected override async Task<IEnumerable<SkyApiAccountsPayable.VendorSummary>> LookupItemsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, int max_results)
        {
            using (AccountsPayableClient ap_client = Connector.CreateAccountsPayableClient(context, connection_settings, client_authorisation))
            {
                // Pages through ListVendorsAsync by offset and limit until max_results items are
                // gathered or the server runs out.
                // Awaited inside the using: the client must outlive the paging.
                return await CollectionUtil.GetAllAsync(async (offset, limit) =>
                {
                    SkyApiAccountsPayable.ApiCollectionOfVendorSummary vendors_results = await ap_client.ListVendorsAsync(offset, limit).ConfigureAwait(false);
                    // The server's total Count goes with each page so paging can stop when all
                    // records are read.
                    PageResult<SkyApiAccountsPayable.VendorSummary> page_result = new PageResult<SkyApiAccountsPayable.VendorSummary>(vendors_results.Count, vendors_results.Value);
                    return page_result;
                }, max_results);
            }
        }

        #endregion

    }
}
