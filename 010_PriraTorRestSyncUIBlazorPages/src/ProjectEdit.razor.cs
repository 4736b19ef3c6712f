/*
 * Code-behind for a page that edits an existing project. On initialisation it fetches the project
 * by Id, then selects a tab named by the tabpage query value, defaulting to General, and only then
 * sets _isInitialised. Tab changes after that are written back to the query string. Saving posts
 * the model to the project's address and reloads it on success, and a separate action posts to the
 * run endpoint.
 */
using PriraTor.RestSync.Api.Models;
using PriraTor.RestSync.UI.Blazor.Components;
using Microsoft.AspNetCore.Components;

namespace PriraTor.RestSync.UI.Blazor.Pages;

public partial class ProjectEdit
{
    private ProjectModel _configuration = new();
    private TabControl _tabControl;
    private bool _isInitialised;

    [Inject]
    private NavigationManager NavManager { get; set; }
    [Inject]
    private HttpClient Http { get; set; }

    [Parameter]
    public string Id { get; set; }

    private async Task LoadConfiguration()
    {
        var config = await Http.GetFromJsonAsync<ProjectModel>($"api/projects/{Id}");

        _configuration = config;
    }

    protected override async Task OnInitializedAsync()
    {
        await LoadConfiguration();

        RestoreTabPageSelectionFromQueryString();

        _isInitialised = true;
    }

    private void RestoreTabPageSelectionFromQueryString()
    {
        var uri_builder = new UriBuilder(NavManager.Uri);
        var query_string = System.Web.HttpUtility.ParseQueryString(uri_builder.Query);
        var page_name = query_string["tabpage"] ?? "General";

        if (page_name != null)
        {
            _tabControl.SelectPageByName(page_name);
        }
    }

    private void OnSelectedTabChanged(TabPage new_page)
    {
        // Only update the querystring when the page has been initialised
        // and the selected page has been changed by the user's interaction,
        // otherwise it will create an infinite loop.
        if (_isInitialised)
        {
            var uri_builder = new UriBuilder(NavManager.Uri);
            var query_string = System.Web.HttpUtility.ParseQueryString(uri_builder.Query);

            // Assigning through the indexer replaces any existing tabpage value rather than adding
            // a second one.
            query_string["tabpage"] = new_page.Name;

            uri_builder.Query = query_string.ToString();

            // forceLoad false keeps the app loaded, and replace false adds a history entry, so
            // back steps through earlier tabs.
            NavManager.NavigateTo(uri_builder.Uri.ToString(), false, false);
        }
    }

    private void OnAuthenticationChanged(AuthenticationModel new_value)
    {
        _configuration.Authentication = new_value;
    }

    private async Task RunSync()
    {
        await Http.PostAsync($"api/projects/{Id}/run", null);
    }

    private async Task SaveChanges()
    {
        var result = await Http.PostAsJsonAsync($"api/projects/{Id}", _configuration);
        if (result.IsSuccessStatusCode)
        {
            await Reload();
        }
    }

    private async Task Reload()
    {
        await LoadConfiguration();

        // Navigating to the current URI keeps its tabpage query, so the selected tab stays the
        // same after reloading.
        NavManager.NavigateTo(NavManager.Uri);
    }

    private void Close()
    {
        // BaseUri is the app's root address, so this leaves the editor without saving.
        NavManager.NavigateTo(NavManager.BaseUri);
    }
}
