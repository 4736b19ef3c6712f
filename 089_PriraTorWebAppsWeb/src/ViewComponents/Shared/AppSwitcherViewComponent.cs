// Written for the build: the view component that the app switcher's view (Components/AppSwitcher/Default.cshtml) implies,
// not shipped. The switcher shows for a signed-in user who may view app pages; its items are the pages the user may view
// (GetPages, as the page API lists them), which its script loads from the URL the view is given.
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Web.API.Request.Pages;
using MediatR;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.Web.ViewComponents.Shared;

public class AppSwitcherViewComponent : ViewComponent
{
    private readonly IMediator _mediator;

    public AppSwitcherViewComponent(IMediator mediator)
    {
        _mediator = mediator;
    }

    public async Task<IViewComponentResult> InvokeAsync()
    {
        ViewBag.AppSwitcherEnabled = User.Identity?.IsAuthenticated == true && (await _mediator.Send(new GetPages())).Any();
        ViewBag.AppSwitcherUrl = Url.Content("~/api/pages");
        return View();
    }
}
