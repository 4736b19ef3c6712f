/*
 * Three web app search handlers for contacts, inventory items and purchase orders. Each names the
 * Xero model's display and id properties and answers a search with a fresh XeroClient lookup. It
 * logs the search, then passes the search options straight to the matching client list call with
 * caching off, so every search goes to the API rather than to the tenant cache.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Xero.Library;
using PriraTor.WebApps.Connectors.Sdk;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace PriraTor.Connectors.Xero.Actions
{
    /// <summary>
    /// The web app's contact, inventory item and purchase order searches the web connector registers: the same
    /// handlers as the service actions' (Service/Actions/Search*.cs), on the web connector SDK's context.
    /// </summary>
    internal class SearchContacts : ISearchHandler<Contact>
    {
        /// <summary>
        /// Id is the class name taken through nameof, so it follows any rename of the type.
        /// </summary>
        public string Id => nameof(SearchContacts);
        public string Name => "Search for Contacts";
        /// <summary>
        /// The model field names come from nameof on the Xero model, so a renamed model property
        /// fails the build instead of leaving a stale name here.
        /// </summary>
        public string NameModelField => nameof(Contact.Name);
        public string IdModelField => nameof(Contact.ContactID);

        public async Task<IReadOnlyList<Contact>> ExecuteSearchAsync(IContext context, XeroClient client, SearchOptions search_params)
        {
            context.Logger.LogInformation("Searching Contacts");
            return await client.GetContactsAsync(search_params.QueryExpression, search_params.ResultsLimit, false).ConfigureAwait(false);
        }
    }

    internal class SearchInventoryItems : ISearchHandler<Item>
    {
        public string Id => nameof(SearchInventoryItems);
        public string Name => "Search for Inventory Items";
        public string NameModelField => nameof(Item.Name);
        public string IdModelField => nameof(Item.ItemID);

        public async Task<IReadOnlyList<Item>> ExecuteSearchAsync(IContext context, XeroClient client, SearchOptions search_params)
        {
            context.Logger.LogInformation("Searching Inventory Items");
            // Unlike the other two, the item search also forwards UnitDecimalPlaces, which the
            // client makes part of its query and its cache key.
            return await client.GetItemsAsync(search_params.QueryExpression, search_params.ResultsLimit, false, search_params.UnitDecimalPlaces).ConfigureAwait(false);
        }
    }

    internal class SearchPurchaseOrders : ISearchHandler<PurchaseOrder>
    {
        public string Id => nameof(SearchPurchaseOrders);
        public string Name => "Search for Purchase Orders";
        public string NameModelField => nameof(PurchaseOrder.PurchaseOrderNumber);
        public string IdModelField => nameof(PurchaseOrder.PurchaseOrderID);

        public async Task<IReadOnlyList<PurchaseOrder>> ExecuteSearchAsync(IContext context, XeroClient client, SearchOptions search_params)
        {
            context.Logger.LogInformation("Searching Purchase Orders");
            return await client.GetPurchaseOrdersAsync(search_params.QueryExpression, search_params.ResultsLimit, false).ConfigureAwait(false);
        }
    }
}
