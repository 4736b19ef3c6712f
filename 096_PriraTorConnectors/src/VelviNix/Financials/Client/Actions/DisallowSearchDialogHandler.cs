/*
 * Search dialog handler for contexts where no search window may be shown. Every call logs a
 * warning, reports the same text to the user through the context, and returns Error with no
 * selection. The explicit interface member only forwards to the public method.
 */
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;
using VelviNix.FinancialsApis;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions;

internal class DisallowSearchDialogHandler<TOptions, TModel> : ISearchDialogHandler<TOptions, TModel>
{
    private readonly IContext _context;

    public DisallowSearchDialogHandler(IContext context)
    {
        _context = context;
    }

    /// <summary>The interface's form of ShowSearchWindow (its result names differ from this class's).</summary>
    (ActionResult, IReadOnlyList<TModel>) ISearchDialogHandler<TOptions, TModel>.ShowSearchWindow(IFinancialsClient client, TOptions search_params, List<TModel> initial_search_results) =>
        ShowSearchWindow(client, search_params, initial_search_results);

    public (ActionResult Result, IReadOnlyList<TModel> SelectedItems) ShowSearchWindow(IFinancialsClient client,
        TOptions search_params, List<TModel> initial_search_results)
    {
        _context.Logger.LogWarning("Search window is not allowed to be displayed in the current context");

        _context.LogUserErrorMessage("Search window is not allowed to be displayed in the current context");

        // Search reads selected items only when the result is Ok, so this null is never enumerated
        // there.
        return (ActionResult.Error, null);
    }
}
