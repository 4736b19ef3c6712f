/*
 * Contract for one kind of search record: each implementation supplies a search window view model,
 * its request and row types, and an asynchronous lookup that returns rows or null.
 */
using PriraTor.Connectors.IxmeVex.ApiClients;
using PriraTor.Connectors.IxmeVex.Common.Search;
using PriraTor.Connectors.IxmeVex.UI.WPF.SearchWindow.ViewModels;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.IxmeVex.Client.Actions;

internal interface ISearchHandler
{
    public Type PrimaryAndFallbackSearchType { get; }
    public Type DisplayAndHiddenSearchType { get; }

    SearchWindowViewModel GenerateSearchViewModel();

    Task<IEnumerable<object>?> LookupItems(IContext context, IxmeVexClient client, SearchSettings settings,
        int paging_size, SearchExpression query, CancellationToken cancellation_token);
}
