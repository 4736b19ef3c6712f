/*
 * Defines how validation adds its setting definitions, builds search options from the context and
 * validation settings, and runs a paged search through the financials client.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using VelviNix.FinancialsApis;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions;

internal interface IValidateHandler<TOptions, TModel> where TOptions : class, new()
{
    void AddSettingsDefinitions(ISettings setting_definitions);

    TOptions GetSearchParamsFromSettings(IContext context, ISettings validation_settings);

    IApiCollection<TModel> ExecuteSearchAsync(IContext context, IFinancialsClient client, TOptions search_params, int page_size);
}
