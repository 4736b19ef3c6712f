/*
 * Redirects to the URL that the GetLink request resolves for the given page id.
 */
using PriraTor.WebApps.Filters;
using PriraTor.WebApps.Web.Requests.Apps.QuickLink;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.Web.Controllers.Apps;

[Authorize]
[PageEnabledFilter]
[Route("app/link")]
public class QuickLinksController : Controller
{
    private readonly IMediator _mediator;

    public QuickLinksController(IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// This action has no route of its own, so it answers at the controller route app/link and
    /// takes pageId from the query or form.
    /// </summary>
    public async Task<IActionResult> Index(string pageId)
    {
        var url = await _mediator.Send(new GetLink(pageId));
        return Redirect(url);
    }
}
