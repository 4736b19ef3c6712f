/*
 * Fetches general ledger accounts for the account lookup by paging through an unfiltered account
 * search until the shared collection helper has gathered up to maxResults items.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Blackbaud.SkyApi.GeneralLedger;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace PriraTor.Connectors.FinancialEdgeNxt.Actions;

internal class AccountLookupProvider : LookupProviderBase<AccountDetail>
{
  /// <summary>
  /// Each item is shown as its account number and description, but only its account ID is handed
  /// back.
  /// </summary>
  protected override string DefaultDisplayValueFormat => "{AccountNumber} - {Description}";
  protected override string DefaultOutputValueFormat => "{AccountId}";

  public AccountLookupProvider(Connector connector)
    : base(connector)
  {
  }

  protected override async Task<IEnumerable<AccountDetail>> LookupItemsAsync(
    IContext context,
    ISettings connectionSettings,
    ClientAuthorisation clientAuthorisation,
    ISettings lookupSettings,
    int maxResults)
  {
    // The client is disposed when the method returns, which is after every page has been awaited.
    using var client = Connector.CreateGeneralLedgerClient(context, connectionSettings, clientAuthorisation);

    return await CollectionUtil.GetAllAsync<AccountDetail>(
      async (int offset, int limit) =>
      {
        // Every filter is null, so each page draws from all accounts.
        var response = await client.SearchAccountsAsync(
          offset: offset,
          limit: limit,
          accountNumber: null,
          accountType: null,
          classification: null,
          createdDateMax: null,
          createdDateMin: null,
          description: null
          ).ConfigureAwait(false);
        // If the response has no total count, the size of this page is used instead.
        return new PageResult<AccountDetail>(response.Count, response.Value);
      },
      maxResults).ConfigureAwait(false);
  }
}
