/*
 * Exposes a user search with no configurable settings: nothing is registered, and
 * GetSearchParamsFromSettings ignores the settings and returns fresh default options.
 * ExecuteSearchAsync maps those options and sends them. Alternatively, ShowSearchWindow gives them
 * to a presenter behind a modal search view and reports Ok with the presenter's selection or
 * Cancel with none.
 */
#nullable enable

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.VelviNix.Financials.Common;
using PriraTor.Connectors.VelviNix.Financials.Localisation;
using PriraTor.Connectors.VelviNix.Financials.Service;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.VelviNix.Financials.UI.Presenters;
using PriraTor.Connectors.VelviNix.Financials.UI.Views;
using VelviNix.FinancialsApis;

namespace PriraTor.Connectors.VelviNix.Financials.Client.Actions;

class SearchUsers : ISearchHandler<UserSearchOptions, IUserDetails>
{
    readonly UserSearchMapper _userSearchMapper = new UserSearchMapper();

    public string DefaultDisplayValueFormat => "{UserId}";

    /// <summary>
    /// Left empty, so a search that uses this handler has no settings to configure or read.
    /// </summary>
    public void AddSettingsDefinitions(ISettings setting_definitions)
    {
    }

    public UserSearchOptions GetSearchParamsFromSettings(IContext context, ISettings search_settings)
    {
        // Neither the settings nor the context are consulted, so every call yields default options
        // with no placeholder substitution.
        return new UserSearchOptions();
    }

    public IApiCollection<IUserDetails> ExecuteSearchAsync(IContext context, IFinancialsClient client, UserSearchOptions search_params, int page_size, CancellationToken cancellation_token)
    {
        context.Logger.LogInformation("Searching Users");

        // Unlike the other search handlers here, this one passes null as the mapper's second
        // argument.
        var usersearch = _userSearchMapper.Map(search_params, null);
        // The page size comes only from the caller and goes into the request options unchanged.
        RequestOptions options = new RequestOptions(page_size);
        // The client's collection is returned directly; this method does not await or enumerate
        // it.
        return client.SearchUserListAsync(usersearch, options, cancellation_token);
    }

    /// <summary>The interface's form of ShowSearchWindow (its result names differ from this class's).</summary>
    (ActionResult, IUserDetails) ISearchHandler<UserSearchOptions, IUserDetails>.ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position,
        IEnumerable<string> display_fields, UserSearchOptions search_params, List<IUserDetails> initial_search_results) =>
        ShowSearchWindow(context, client, localisation, form_position, display_fields, search_params, initial_search_results);

    /// <summary>
    /// Returns Ok with the presenter's selection only when the dialog reports true; otherwise it
    /// returns Cancel.
    /// </summary>
    public (ActionResult action_result, IUserDetails? selected_item) ShowSearchWindow(IContext context, IFinancialsClient client, LocalisationHelper localisation, ISetting form_position, IEnumerable<string> display_fields, UserSearchOptions search_params, List<IUserDetails> initial_search_results)
    {
        SearchView view = new SearchView();

        UserSearchPresenter presenter = new UserSearchPresenter(
            context.Logger,
            client,
            display_fields,
            search_params,
            initial_search_results);

        // The presenter is attached before the dialog is shown, so the selection read afterwards
        // comes from this view.
        presenter.AttachView(view);

        context.Logger.LogInformation("Showing Purchase Order Search");
        if (context.GetService<IWindowManager>().ShowDialog(view, form_position, context.OwnerWindowHandle) == true)
        {
            return (ActionResult.Ok, presenter.SelectedItem);
        }
        else
        {
            // Cancel always carries a null user, whatever the presenter holds.
            return (ActionResult.Cancel, null);
        }
    }
}
