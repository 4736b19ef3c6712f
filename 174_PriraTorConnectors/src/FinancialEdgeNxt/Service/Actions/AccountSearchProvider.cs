/*
 * Supplies the account form of the shared search provider: account details are fetched from the
 * general ledger client, shown by account number and description, and output by account
 * identifier. The search text and max_results go to CollectionUtil.GetAllAsync, which calls the
 * callback below with an offset and limit for each slice.
 */
using Blackbaud.SkyApi.GeneralLedger;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;

namespace PriraTor.Connectors.FinancialEdgeNxt.Service.Actions;

class AccountSearchProvider : SearchProviderBase<AccountDetail>
{
    protected override string SearchTypeName => "Account";

    protected override string[] DefaultDisplayFields => ["AccountNumber", "Description"];

    protected override string[] DefaultOutputFields => ["AccountId"];

    protected override string EntityIdPropertyName => "AccountId";

    public AccountSearchProvider(Connector connector) : base(connector)
    {
    }

    protected override async Task<IEnumerable<AccountDetail>> SearchItemsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, string search_text, int max_results)
    {
        // The client is disposed when the method returns, so the paging below is awaited in full
        // before it leaves scope.
        using var client = Connector.CreateGeneralLedgerClient(context, connection_settings, client_authorisation);
        return await CollectionUtil.GetAllAsync(async (offset, limit) =>
        {
            var result = await client.SearchAccountsAsync(offset, limit, search_text).ConfigureAwait(false);
            return new PageResult<AccountDetail>(result.Count, result.Value);
        }, max_results).ConfigureAwait(false);
    }
}
