/*
 * Search handler for Xero inventory items. It logs the search, then calls the client's item lookup
 * with the query, the result limit, a fixed false flag and the unit decimal places. The name and
 * id fields point at Item.Name and Item.ItemID.
 */
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Validation;
using PriraTor.Connectors.Xero.Library;
using Microsoft.Extensions.Logging;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace PriraTor.Connectors.Xero.Service.Actions;

internal class SearchInventoryItems : ISearchHandler<Item> {
    public string Id => nameof(SearchInventoryItems);
    public string Name => "Search for Inventory Items";
    public string NameModelField => nameof(Item.Name);
    public string IdModelField => nameof(Item.ItemID);

    public async Task<IReadOnlyList<Item>> ExecuteSearchAsync(IContext context, XeroClient client, SearchOptions search_params) {
        context.Logger.LogInformation("Searching Inventory Items");
        IReadOnlyList<Item>? inventory = await client.GetItemsAsync(
            search_params.QueryExpression, search_params.ResultsLimit, false, search_params.UnitDecimalPlaces
        ).ConfigureAwait(false);
        // The client's result is declared nullable and is returned unchanged.
        return inventory;
    }
}
