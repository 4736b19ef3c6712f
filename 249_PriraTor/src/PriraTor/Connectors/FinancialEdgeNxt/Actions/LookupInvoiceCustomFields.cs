/*
 * Supplies invoice custom field options as lookup items by opening an accounts payable client and
 * fetching the fields through CachedLookups; the base class turns each item into a name and value.
 */
using Blackbaud.SkyApi.AccountsPayable;
using PriraTor.Connectors.FinancialEdgeNxt.Shared;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace PriraTor.Connectors.FinancialEdgeNxt.Actions;

internal class LookupInvoiceCustomFields(Connector connector) : LookupProviderBase<CustomFieldOptions>(connector)
{
    protected override string DefaultDisplayValueFormat => "{Name}";
    /// <summary>
    /// Both formats default to the Name token, so an option named Region displays and outputs as
    /// Region.
    /// </summary>
    protected override string DefaultOutputValueFormat => "{Name}";

    protected override Task<IEnumerable<CustomFieldOptions>> LookupItemsAsync(IContext context,
        ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings lookupSettings, int maxResults)
    {
        using var accountsPayableClient = Connector.CreateAccountsPayableClient(context, connectionSettings,
            clientAuthorisation);
        var customFields = CachedLookups.GetInvoiceCustomFields(accountsPayableClient);

        return Task.FromResult(customFields.AsEnumerable());
    }
}
