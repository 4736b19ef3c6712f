using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.VelviNix.Financials.Localisation;

using VelviNix.FinancialsApis;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions;

/// <summary>
/// Represents the search dialog.
/// </summary>
/// <typeparam name="TOptions">Search options type</typeparam>
/// <typeparam name="TModel">API entity type</typeparam>
internal class SearchDialogHandler<TOptions, TModel> : ISearchDialogHandler<TOptions, TModel>
    where TOptions : class
{
    #region Fields

    /// <summary>
    /// Everything the inner handler needs besides the client and per-search data is held here, so
    /// one dialog handler serves repeated searches with the same settings.
    /// </summary>
    private readonly IContext _context;
    private readonly ISearchHandler<TOptions, TModel> _searchHandler;
    private readonly LocalisationHelper _localisation;
    private readonly IReadOnlyList<string> _displayFields;
    private readonly ISetting _formPosition;

    #endregion

    #region Constructor

    /// <param name="context"> Client context </param>
    /// <param name="search_handler"> Implementation of the ISearchHandler </param>
    /// <param name="localisation"> Provides strings with localisation support </param>
    /// <param name="display_fields"> A list of display fields </param>
    /// <param name="form_position"> Cached position of the search window </param>
    public SearchDialogHandler(
        IContext context,
        ISearchHandler<TOptions, TModel> search_handler,
        LocalisationHelper localisation,
        IReadOnlyList<string> display_fields,
        ISetting form_position)
    {
        _context = context;
        _searchHandler = search_handler;
        _localisation = localisation;
        _displayFields = display_fields;
        _formPosition = form_position;
    }

    #endregion

    #region Public methods

    /// <summary>The interface's form of ShowSearchWindow (its result names differ from this class's).</summary>
    (ActionResult, IReadOnlyList<TModel>) ISearchDialogHandler<TOptions, TModel>.ShowSearchWindow(IFinancialsClient client, TOptions search_params, List<TModel> initial_search_results) =>
        ShowSearchWindow(client, search_params, initial_search_results);

    /// <inheritdoc />
    public (ActionResult ActionResult, IReadOnlyList<TModel> Result) ShowSearchWindow(
        IFinancialsClient client,
        TOptions search_params,
        List<TModel> initial_search_results)
    {
        // Passes the stored context, localisation, form position and display fields along with the
        // per-call arguments.
        var result = _searchHandler
            .ShowSearchWindow(
                _context,
                client,
                _localisation,
                _formPosition,
                _displayFields,
                search_params,
                initial_search_results);

        // A single selected item is wrapped in a one-element array; on cancel the list is null
        // rather than empty, so callers must check the action result before reading it.
        return result.Item1 == ActionResult.OK
            ? (result.Item1, new TModel[] { result.Item2 })
            : (result.Item1, null);
    }

    #endregion
}
