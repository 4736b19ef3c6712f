/*
 * Code-behind for a page that creates a project. It starts from a model with no authentication and
 * empty job and header lists. A handler can replace the authentication model. Saving posts the
 * whole model to api/projects and leaves the page only when the response has a success status.
 */
using PriraTor.RestSync.Api.Models;
using Microsoft.AspNetCore.Components;

namespace PriraTor.RestSync.UI.Blazor.Pages;

public partial class ProjectAdd
{
    private ProjectModel _configuration;

    [Inject]
    private NavigationManager UriHelper { get; set; }
    [Inject]
    private HttpClient Http { get; set; }

    protected override void OnInitialized()
    {
        _configuration = new ProjectModel
        {
            Authentication = new NoneAuthenticationModel(),
            Jobs = new List<JobModel>(),
            RequestHeaders = new List<RequestHeaderModel>()
        };
    }

    private void OnAuthenticationChanged(AuthenticationModel new_value)
    {
        _configuration.Authentication = new_value;
    }

    private async Task SaveChanges()
    {
        var result = await Http.PostAsJsonAsync($"api/projects", _configuration);
        // On a failed status the page stays as it is, so the entered values remain for another
        // attempt.
        if (!result.IsSuccessStatusCode)
            return;

        // An empty relative URI resolves to the app's base address once the post has succeeded.
        UriHelper.NavigateTo("");
    }
}
