using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using SkyApiGeneralLedger = Blackbaud.SkyApi.GeneralLedger;

namespace PriraTor.Connectors.FinancialEdgeNxt.Service.Actions
{
    /// <summary>
    /// A lookup provider that calls the general ledger "Search Accounts" API method to lookup account records.
    /// </summary>
    class AccountLookupProvider : LookupProviderBase<SkyApiGeneralLedger.AccountDetail>
    {

        #region defaults

        /// <summary>
        /// Users see "number - description" while the account id is what gets output.
        /// </summary>
        protected override string DefaultDisplayValueFormat => "{AccountNumber} - {Description}";

        protected override string DefaultOutputValueFormat => "{AccountId}";

        #endregion

        #region constructors

        public AccountLookupProvider(Connector connector)
            : base(connector)
        {
        }

        #endregion

        #region operations

        /// <summary>
        /// The client is disposed when this method returns, which happens before the returned
        /// paging task finishes, so later pages run against a disposed client.
        /// </summary>
        protected override async Task<IEnumerable<SkyApiGeneralLedger.AccountDetail>> LookupItemsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, int max_results)
        {
            using (GeneralLedgerClient gl_client = Connector.CreateGeneralLedgerClient(context, connection_settings, client_authorisation))
            {
                // Pages through SearchAccountsAsync by offset and limit until max_results items
                // are gathered or the server runs out.
                // Awaited inside the using: the client must outlive the paging.
                return await CollectionUtil.GetAllAsync(async (offset, limit) =>
                {
                    SkyApiGeneralLedger.ApiCollectionOfAccountDetail accounts_results = await gl_client.SearchAccountsAsync(offset, limit).ConfigureAwait(false);
                    // The server's total Count goes with each page so paging can stop when all
                    // records are read.
                    PageResult<SkyApiGeneralLedger.AccountDetail> page_result = new PageResult<SkyApiGeneralLedger.AccountDetail>(accounts_results.Count, accounts_results.Value);
                    return page_result;
                }, max_results);
            }
        }

        #endregion

    }
}
