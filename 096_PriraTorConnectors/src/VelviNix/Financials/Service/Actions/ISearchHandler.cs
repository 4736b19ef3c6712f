/*
 * Defines the server-side search handler steps: registering setting definitions, turning settings
 * and a search query into a search expression and request options, executing that expression
 * through the financials client, and turning selected results into search nodes with display
 * properties. GetSearchTypesAsync reports the available search types.
 */
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;

namespace PriraTor.Connectors.VelviNix.Financials.Service.Actions;

internal interface ISearchHandler<TSearchField, TSearchResult>
{
    void AddSettingsDefinitions(ISettings setting_definitions);

    ISearchElement<TSearchField> LoadSearchParams(ISettings setting, LocalisationHelper localisation,
        SearchQuery search_query);

    RequestOptions LoadRequestOptions(ISettings settings);

    IApiCollection<TSearchResult> ExecuteSearchAsync(IContext context, IFinancialsClient client,
        ISearchElement<TSearchField> search_expression, RequestOptions request_options);

    IEnumerable<ISearchNode> MakeSearchNodes(IEnumerable<TSearchResult> selected_items,
        IEnumerable<NodeProperty> properties);

    /// <summary>
    /// Its output has the same element type as the properties argument of MakeSearchNodes.
    /// </summary>
    IEnumerable<NodeProperty> MakeSearchNodeProperties(IEnumerable<string> display_fields,
        LocalisationHelper localisation);

    Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, LocalisationHelper localisation,
        CancellationToken cancellation_token);
}
