using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using VelviNix.FinancialsApis;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions;

/// <summary>
/// Client-side search contract: builds search parameters from settings, pages results from the
/// financials system and lets the user pick one record.
/// </summary>
internal interface ISearchHandler<TOptions, TModel> where TOptions : class
{
    void AddSettingsDefinitions(ISettings setting_definitions);

    /// <summary>
    /// This is the value that will be used for the display string when the Display Value Format setting has not been set by the user
    /// </summary>
    string DefaultDisplayValueFormat { get; }
    /// <summary>
    /// Reads the user's configured settings into the typed search parameters used by the search and
    /// the dialog.
    /// </summary>
    TOptions GetSearchParamsFromSettings(IContext context, ISettings search_settings);

    /// <summary>
    /// Returns a paged collection rather than a list, so results load in pages of page_size and the
    /// token can stop further fetches.
    /// </summary>
    IApiCollection<TModel> ExecuteSearchAsync(IContext context, IFinancialsClient client, TOptions search_params, int page_size,
        CancellationToken cancellation_token);

    (ActionResult, TModel) ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation,
        ISetting form_position,
        IEnumerable<string> display_fields, TOptions search_params, List<TModel> initial_search_results);
}
