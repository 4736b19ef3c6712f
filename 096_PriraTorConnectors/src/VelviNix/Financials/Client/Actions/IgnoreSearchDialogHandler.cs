/*
 * Search dialog handler that silently stands in for the window. It logs at debug level and returns
 * Ok with an empty selection, ignoring the client, parameters and initial results; the explicit
 * interface member forwards to the public method.
 */
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions;

internal class IgnoreSearchDialogHandler<TOptions, TModel> : ISearchDialogHandler<TOptions, TModel>
{
    private readonly ILogger _logger;

    public IgnoreSearchDialogHandler(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>The interface's form of ShowSearchWindow (its result names differ from this class's).</summary>
    (ActionResult, IReadOnlyList<TModel>) ISearchDialogHandler<TOptions, TModel>.ShowSearchWindow(IFinancialsClient client, TOptions search_params, List<TModel> initial_search_results) =>
        ShowSearchWindow(client, search_params, initial_search_results);

    public (ActionResult Result, IReadOnlyList<TModel> SelectedItems) ShowSearchWindow(IFinancialsClient client,
        TOptions search_params, List<TModel> initial_search_results)
    {
        _logger.LogDebug("Search dialog not available in this context");

        // Ok with an empty array makes Search clear the field's display and hidden values rather
        // than keep them.
        return (ActionResult.Ok, Array.Empty<TModel>());
    }
}
