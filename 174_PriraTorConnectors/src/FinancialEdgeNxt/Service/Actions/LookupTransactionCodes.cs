/*
 * Lists every transaction code through the shared lookup template. Both the shown text and the
 * stored value default to the code's Name. LookupItemsAsync hands back the whole list from
 * CachedLookups.GetTransactionCodes as a completed task. It does not apply max_results, so the
 * result count is not capped. The base class then formats the items and sorts them.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.FinancialEdgeNxt.Shared;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using SkyApiAccountsPayable = Blackbaud.SkyApi.AccountsPayable;

namespace PriraTor.Connectors.FinancialEdgeNxt.Service.Actions
{
    class LookupTransactionCodes : LookupProviderBase<SkyApiAccountsPayable.TransactionCode>
    {

        #region defaults

        protected override string DefaultDisplayValueFormat => "{Name}";

        protected override string DefaultOutputValueFormat => "{Name}";

        #endregion

        #region constructors

        public LookupTransactionCodes(Connector connector)
            : base(connector)
        {
        }

        #endregion

        #region operations

        protected override Task<IEnumerable<SkyApiAccountsPayable.TransactionCode>> LookupItemsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings lookup_settings, int max_results)
        {
            using (AccountsPayableClient ap_client = Connector.CreateAccountsPayableClient(context, connection_settings, client_authorisation))
            {
                // AsEnumerable only changes the static type so that Task.FromResult yields a Task
                // of IEnumerable. The codes are fetched while the client is still open, before the
                // using block disposes it.
                var transaction_types = CachedLookups.GetTransactionCodes(ap_client).AsEnumerable();
                return Task.FromResult(transaction_types);
            }
        }
        #endregion
    }
}
