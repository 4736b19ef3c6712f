/*
 * Supplies transaction codes as lookup items, fetched synchronously through CachedLookups with an
 * accounts payable client, and wraps them in a completed task for the base class to format.
 */
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.Shared;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace PriraTor.Connectors.FinancialEdgeNxt.Actions;

internal class LookupTransactionCodes(Connector connector) : LookupProviderBase<TransactionCode>(connector)
{
    protected override string DefaultDisplayValueFormat => "{Name}";
    /// <summary>
    /// Display and output both use the Name token, so a code named General yields General for each.
    /// </summary>
    protected override string DefaultOutputValueFormat => "{Name}";


    protected override Task<IEnumerable<TransactionCode>> LookupItemsAsync(IContext context,
        ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings lookupSettings, int maxResults)
    {
        using var accountsPayableClient = Connector.CreateAccountsPayableClient(context, connectionSettings,
            clientAuthorisation);
        var transactionCodes = CachedLookups.GetTransactionCodes(accountsPayableClient);

        return Task.FromResult(transactionCodes.AsEnumerable());
    }
}
