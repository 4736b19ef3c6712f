/*
 * Administrator endpoints for indexing cleanup: start a cleanup for items older than a value,
 * cancel it, report whether it is running, count what would be cleaned, and check whether cleanup
 * can be used. Requests come from the Indexing and Indexing.Cleanup namespaces. The forms cleanup
 * controller sends types with the same names from another namespace, so the imports choose the
 * handler.
 */
using PriraTor.WebApps.Administration.API.Models.Management.Cleanup;
using PriraTor.WebApps.Administration.API.Requests.Management.Indexing;
using PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Cleanup;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;

namespace PriraTor.WebApps.Administration.API.Controllers.Management.Indexing;

/// <summary>
/// Like the forms cleanup controller, this class has no NorvetraPermission attributes, so the
/// administrator policy is the only check.
/// </summary>
[Authorize(Policy = "administrator")]
[Route("api/administration/indexing/cleanup")]
public class AdministrationIndexingCleanupController : Controller
{
    private readonly IMediator _mediator;

    public AdministrationIndexingCleanupController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [HttpPost]
    [Route("clean")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "start indexing clean up")]
    public async Task<IActionResult> StartIndexingClean(string olderThan)
    {
        // olderThan is forwarded as a raw string. Only GetCanUse passes a CancellationToken, and
        // the other actions call Send with the default token.
        await _mediator.Send(new StartCleanupRequest(olderThan));
        return Ok();
    }

    [HttpPost]
    [Route("cancel")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "cancel indexing clean up")]
    public async Task<IActionResult> CancelIndexingClean()
    {
        var result = await _mediator.Send(new CancelCleanupTaskRequest());
        return Ok(result);
    }

    [HttpGet]
    [Route("info")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(CleanupRunningResponse),
        Description = "check to see if index cleaning is running")]
    public async Task<IActionResult> CleanupRunningInfo()
    {
        var result = await _mediator.Send(new GetCleanupRunningRequest());
        return Ok(result);
    }

    [HttpGet]
    [Route("count")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(int), Description = "Returns the number of items which would be cleaned")]
    public async Task<IActionResult> CheckCleanCount(string olderThanDate)
    {
        // Starting a cleanup reads olderThan, but this count reads olderThanDate from the query,
        // so clients must use both names.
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
