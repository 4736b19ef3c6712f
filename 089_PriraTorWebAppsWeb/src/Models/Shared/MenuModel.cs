// Written for the build: the answer of HomePageRequest, which HomeController's index page shows: the menu of app
// pages, by group (IPageManagementService.GetGroups), that the user may view. Neither its handler
// (Requests/Home/Handlers/HomePageRequestHandler) nor the home view were shipped; both are written for the build.
using PriraTor.WebApps.Administration.Pages;

namespace PriraTor.WebApps.Web.Models.Shared;

public class MenuModel
{
    public List<MenuGroup> Groups { get; set; } = new();
}

public class MenuGroup
{
    public string Id { get; set; }
    public string Icon { get; set; }
    public bool SingleMenuItem { get; set; }
    public List<IPage> Pages { get; set; } = new();
}
