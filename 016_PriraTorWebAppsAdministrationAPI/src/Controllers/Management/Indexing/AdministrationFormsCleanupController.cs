/*
 * Administrator endpoints for forms cleanup: start a cleanup for items older than a given value,
 * report whether one is running, count what would be cleaned, and check whether cleanup can be
 * used. The request types come from the Forms.Cleanup namespace. The indexing cleanup controller
 * sends types with the same names from another namespace, so the using directives decide which
 * handlers run.
 */
using PriraTor.WebApps.Administration.API.Models.Management.Cleanup;
using PriraTor.WebApps.Administration.API.Requests.Management.Forms.Cleanup;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;

namespace PriraTor.WebApps.Administration.API.Controllers.Management.Indexing;

/// <summary>
/// This controller has no NorvetraPermission attributes, so the administrator policy is its only gate.
/// </summary>
[Authorize(Policy = "administrator")]
[Route("api/administration/forms/cleanup")]
public class AdministrationFormsCleanupController : Controller
{
    private readonly IMediator _mediator;

    public AdministrationFormsCleanupController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [HttpPost]
    [Route("clean")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "start forms clean up")]
    public async Task<IActionResult> StartFormsClean(string olderThan)
    {
        // olderThan is passed on as an unparsed string, so any format check happens in the
        // handler. No CancellationToken is forwarded.
        await _mediator.Send(new StartCleanupRequest(olderThan));
        return Ok();
    }

    [HttpGet]
    [Route("info")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(CleanupRunningResponse),
        Description = "check to see if forms cleaning is running")]
    public async Task<IActionResult> CleanupRunningInfo()
    {
        var result = await _mediator.Send(new GetCleanupRunningRequest());
        return Ok(result);
    }

    [HttpGet]
    [Route("count")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(int),
        Description = "Returns the number of forms which would be cleaned")]
    public async Task<IActionResult> CheckCleanCount(string olderThanDate)
    {
        // This action reads olderThanDate, while StartFormsClean reads olderThan, so a client must
        // send a different query name for each call.
        var result = await _mediator.Send(new GetCleanCountRequest(olderThanDate));
        return Ok(result);
    }

    [HttpGet]
    [Route("canUse")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool))]
    public async Task<IActionResult> GetCanUse(CancellationToken cancellationToken = default)
    {
        var result = await _mediator.Send(new GetCanUseCleanupRequest(), cancellationToken);
        return Ok(result);
    }
}
