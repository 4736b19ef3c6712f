/*
 * Supplies the Account search for the generic Search action. It names the Account properties used
 * as node id and name, and forwards the query expression and results limit to the Xero client.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Xero.NetStandard.OAuth2.Model.Accounting;
using PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.Connectors.Xero.Actions
{
    internal class SearchAccounts : ISearchHandler<Account>
    {
        public string Id => nameof(SearchAccounts);

        public string Name => "Search for Accounts";

        /// <summary>
        /// Passed to the property extractor in the same way as the reflected column ids, which are
        /// property names.
        /// </summary>
        public string NameModelField => "Name";

        public string IdModelField => "AccountID";

        public async Task<IReadOnlyList<Account>> ExecuteSearchAsync(IContext context, Library.XeroClient client, SearchOptions search_params)
        {
            context.Logger.LogInformation("Searching Accounts");

            return await client.GetAccountsAsync(search_params.QueryExpression, search_params.ResultsLimit, false).ConfigureAwait(false);
        }
    }
}
