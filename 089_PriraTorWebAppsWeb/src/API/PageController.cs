/*
 * Serves page listings and single page details under api/pages, with each action forwarding a
 * request object through MediatR and returning the handler's result as 200.
 */
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Web.API.Models.Pages;
using PriraTor.WebApps.Web.API.Request.Pages;

using MediatR;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

using NSwag.Annotations;

using System.Net;

namespace PriraTor.WebApps.Web.API;

/// <summary>
/// The route prefix and Authorize at class level apply to every action, so the repeated Authorize
/// on GetPages adds no further requirement.
/// </summary>
[Route("api/pages")]
[Authorize]
public class PageController : Controller
{
    private readonly IMediator _mediator;

    public PageController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [HttpGet]
    [SwaggerResponse(HttpStatusCode.OK, typeof(PageSummary[]), Description = "Successful listing")]
    [Route("")]
    [Authorize]
    public async Task<IActionResult> GetPages(CancellationToken cancellationToken)
    {
        var pages = await _mediator.Send(new GetPages(), cancellationToken);
        return Ok(pages);
    }

    [HttpGet]
    [Route("{pageId}")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(PageDetail), Description = "Successful detail query")]
    public async Task<IActionResult> GetPage(string pageId, CancellationToken cancellationToken)
    {
        // pageId comes from the path segment and goes unchanged into the GetPage request, and the
        // result is returned as it comes back.
        var page = await _mediator.Send(new GetPage(pageId), cancellationToken);
        return Ok(page);
    }


}
