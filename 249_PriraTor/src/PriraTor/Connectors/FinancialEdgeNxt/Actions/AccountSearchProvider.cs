using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Blackbaud.SkyApi.GeneralLedger;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.WebApps.Connectors.Common.Searches;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.FinancialEdgeNxt.Actions
{
    /// <summary>
    /// Search provider for the <see cref="AccountDetail"/> search type.
    /// </summary>
    class AccountSearchProvider : SearchProviderBase<AccountDetail>
    {
        /// <inheritdoc />
        protected override string SearchTypeName => "Account";

        /// <inheritdoc />
        protected override string[] DefaultDisplayFields => new[] { "AccountNumber", "Description" };

        /// <inheritdoc />
        protected override string[] DefaultOutputFields => new[] { "AccountId" };

        /// <inheritdoc />
        protected override string EntityIdPropertyName => nameof(AccountDetail.AccountId);

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountSearchProvider"/> class.
        /// </summary>
        /// <param name="connector">The connector.</param>
        public AccountSearchProvider(Connector connector) : base(connector)
        {
        }

        /// <inheritdoc />
        protected override async Task<IEnumerable<AccountDetail>> SearchItemsAsync(
            IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation,
            string searchText, int maxResults)
        {
            // The same client is used for every page request, so all pages share one connection
            // and authorisation.
            using (var client = Connector.CreateGeneralLedgerClient(context, connectionSettings, clientAuthorisation))
            {
                // GetAllAsync requests pages by offset and limit until the service's reported
                // total or maxResults is reached, whichever comes first.
                // Awaited inside the using: the client must outlive the paging.
                return await CollectionUtil.GetAllAsync(async (offset, limit) =>
                {
                    // The search text is passed to the service unchanged, so matching rules are
                    // those of the account search endpoint.
                    var response = await client.SearchAccountsAsync(offset, limit, searchText).ConfigureAwait(false);
                    // Count is the total number of matches reported by the service, not the size
                    // of this page; GetAllAsync uses it to decide whether to request more.
                    return new PageResult<AccountDetail>(response.Count, response.Value);
                }, maxResults);
            }
        }
    }
}
