/*
 * Declares what a search implementation provides for one pair of search field and search result
 * types. It adds its own settings and turns a SearchQuery into a search expression. It runs that
 * expression through the financials client and turns the selected results into search nodes with
 * display properties.
 */
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Search;
using VelviNix.FinancialsApis;
using VelviNix.FinancialsApis.Search;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.VelviNix.Financials.Actions
{
    /// <summary>
    /// Formats one search field's value, given the field's name; both the value passed in and the
    /// result may be null.
    /// </summary>
    public delegate string? SearchFieldValueFormatterDelegate(string name, string? value);

    internal interface ISearchHandler<TSearchField, TSearchResult>
    {
        void AddSettingsDefinitions(ISettings setting_definitions);
        ISearchElement<TSearchField> LoadSearchParams(ISettings setting, LocalisationHelper localisation, SearchQuery search_query);
        RequestOptions LoadRequestOptions(ISettings settings);
        /// <summary>
        /// Returns an IApiCollection directly rather than a Task, taking the expression type that
        /// LoadSearchParams produces and the options type that LoadRequestOptions produces.
        /// </summary>
        IApiCollection<TSearchResult> ExecuteSearchAsync(IContext context, IFinancialsClient client, ISearchElement<TSearchField> search_expression, RequestOptions request_options);
        /// <summary>
        /// The properties passed in have the type that MakeSearchNodeProperties yields.
        /// </summary>
        IEnumerable<ISearchNode> MakeSearchNodes(IEnumerable<TSearchResult> selected_items, IEnumerable<NodeProperty> properties);
        IEnumerable<NodeProperty> MakeSearchNodeProperties(IEnumerable<string> display_fields, LocalisationHelper localisation);
        Task<GetSearchTypesResult> GetSearchTypesAsync(IContext context, LocalisationHelper localisation, CancellationToken cancellation_token);
    }
}
