/*
 * Renders the maintenance badge view and hands it the maintenance-mode flag from the general
 * settings through ViewBag.
 */
using System.Security.Principal;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.Web.ViewComponents.Shared;

public class MaintenanceBadgeViewComponent : ViewComponent
{
    private readonly Lazy<SettingsModel> _settingsModel;
    private readonly IPrincipal _user;

    public MaintenanceBadgeViewComponent(Lazy<SettingsModel> settingsModel, IPrincipal user)
    {
        _settingsModel = settingsModel;
        _user = user;
    }

    public IViewComponentResult Invoke()
    {
        // The lazy settings model is only loaded when the component is first invoked.
        ViewBag.InMaintenanceMode = _settingsModel.Value.GeneralSettings.InMaintenanceMode;
        return View();
    }
}
