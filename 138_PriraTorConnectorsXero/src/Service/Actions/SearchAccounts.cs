/*
 * Search handler for Xero accounts. It logs the search, then passes the query expression and
 * result limit to the client's account lookup with a fixed false third argument. The name and id
 * fields point at Account.Name and Account.AccountID.
 */
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Validation;
using PriraTor.Connectors.Xero.Library;
using Microsoft.Extensions.Logging;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace PriraTor.Connectors.Xero.Service.Actions;

internal class SearchAccounts : ISearchHandler<Account> {
    public string Id => nameof(SearchAccounts);
    public string Name => "Search for Accounts";
    public string NameModelField => nameof(Account.Name);
    public string IdModelField => nameof(Account.AccountID);

    public async Task<IReadOnlyList<Account>> ExecuteSearchAsync(IContext context, XeroClient client, SearchOptions search_params) {
        context.Logger.LogInformation("Searching Accounts");
        IReadOnlyList<Account>? accounts = await client.GetAccountsAsync(
            search_params.QueryExpression,
            search_params.ResultsLimit,
            false
        ).ConfigureAwait(false);
        // The client's result is declared nullable and is returned unchanged, so callers may
        // receive null.
        return accounts;
    }
}
