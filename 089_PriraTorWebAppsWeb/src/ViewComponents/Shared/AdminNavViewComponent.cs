// Written for the build: the view component that the admin navigation's view (Components/AdminNav/Default.cshtml)
// implies, not shipped. For a user the "administrator" policy lets through (as it lets them into AdminController), it
// lists the administration sections that user may use (016's GetAdministratorAccessibleFeaturesRequest), each pointing
// at the AdminController action named by the section's id (the view links Url.Action(id, "Admin"); AdminController has
// no shipped actions, so the links carry no address yet); other users get nothing.
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Requests.AdminPermissions;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.Web.ViewComponents.Shared;

public class AdminNavViewComponent : ViewComponent
{
    private readonly IAuthorizationService _authorization;
    private readonly IMediator _mediator;

    public AdminNavViewComponent(IAuthorizationService authorization, IMediator mediator)
    {
        _authorization = authorization;
        _mediator = mediator;
    }

    public async Task<IViewComponentResult> InvokeAsync()
    {
        if (User.Identity?.IsAuthenticated != true || !(await _authorization.AuthorizeAsync(UserClaimsPrincipal, "administrator")).Succeeded)
        {
            return Content(string.Empty);
        }

        var sections = await _mediator.Send(new GetAdministratorAccessibleFeaturesRequest());
        ViewBag.NavItems = sections
            .Select(section => new AdminNavItem { Name = section.Name, Icon = section.Icon, Action = section.Id, Path = new PathString("/Admin/" + section.Id) })
            .ToList();
        return View();
    }
}

public class AdminNavItem
{
    public string Name { get; set; } = null!;
    public string? Icon { get; set; }
    public string Action { get; set; } = null!;
    // A PathString, as the view compares it with the request path.
    public PathString Path { get; set; }
}
