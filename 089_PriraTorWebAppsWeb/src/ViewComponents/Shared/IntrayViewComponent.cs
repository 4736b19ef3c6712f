/*
 * Renders the intray view only when the cached general settings enable it and the current user is
 * authenticated. Otherwise it outputs empty content, so the page shows nothing.
 */
using PriraTor.WebApps.Administration.Infrastructure;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.Web.ViewComponents.Shared;

public class IntrayViewComponent : ViewComponent
{
    private readonly SettingsManager _settings;

    public IntrayViewComponent(SettingsManager settings)
    {
        _settings = settings;
    }

    public IViewComponentResult Invoke()
    {
        // If intray is disabled or the user isn't logged in then don't show
        return (_settings.Cached.GeneralSettings.ShowIntray == false || User.Identity.IsAuthenticated == false)
            ? (IViewComponentResult)Content(string.Empty)
            : View();
    }
}
