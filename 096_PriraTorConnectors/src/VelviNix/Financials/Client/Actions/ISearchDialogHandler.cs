/*
 * Shows a financials search window seeded with search options and initial results, returning an
 * action result with a read-only model list.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using VelviNix.FinancialsApis;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions;

internal interface ISearchDialogHandler<TOptions, TModel>
{
    public (ActionResult, IReadOnlyList<TModel>) ShowSearchWindow(IFinancialsClient client, TOptions search_params,
        List<TModel> initial_search_results);
}
