/*
 * Search handler for Xero contacts. It logs the search, then passes the query expression and
 * result limit to the client's contact lookup with a fixed false third argument. The name and id
 * fields point at Contact.Name and Contact.ContactID.
 */
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Validation;
using PriraTor.Connectors.Xero.Library;
using Microsoft.Extensions.Logging;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace PriraTor.Connectors.Xero.Service.Actions;

internal class SearchContacts : ISearchHandler<Contact> {
    public string Id => nameof(SearchContacts);
    public string Name => "Search for Contacts";
    public string NameModelField => nameof(Contact.Name);
    public string IdModelField => nameof(Contact.ContactID);

    public async Task<IReadOnlyList<Contact>> ExecuteSearchAsync(IContext context, XeroClient client, SearchOptions search_params) {
        context.Logger.LogInformation("Searching Contacts");
        IReadOnlyList<Contact>? contacts = await client.GetContactsAsync(
            search_params.QueryExpression,
            search_params.ResultsLimit,
            false
        ).ConfigureAwait(false);
        // The client's result is declared nullable and is returned unchanged, so callers may
        // receive null.
        return contacts;
    }
}
