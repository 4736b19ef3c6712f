/*
 * Outputs empty content when the ShowRiaSearchBox setting is on, and renders the search view when
 * it is off.
 */
using PriraTor.WebApps.Administration.Infrastructure;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.Web.ViewComponents.Shared;

public class SearchViewComponent : ViewComponent
{
    private readonly SettingsManager _settings;

    public SearchViewComponent(SettingsManager settings)
    {
        _settings = settings;
    }

    public IViewComponentResult Invoke()
    {
        return _settings.Cached.GeneralSettings.ShowRiaSearchBox ? (IViewComponentResult)Content(string.Empty) : View();
    }
}
