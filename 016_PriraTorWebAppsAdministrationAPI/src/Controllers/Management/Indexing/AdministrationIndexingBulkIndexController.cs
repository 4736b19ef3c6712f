/*
 * Administrator endpoints for bulk indexing: start a bulk index for items older than a given
 * value, cancel it, report whether it is running, and count the items it would cover. Each action
 * wraps its input in a MediatR request and returns the handler's result, or an empty 200 for the
 * start call. No action takes a CancellationToken, so handlers get the default token and are not
 * told when the client disconnects.
 */
using PriraTor.WebApps.Administration.API.Models.Management.BulkIndex;
using PriraTor.WebApps.Administration.API.Requests.Management.Indexing;
using PriraTor.WebApps.Administration.API.Requests.Management.Indexing.BulkIndex;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;

namespace PriraTor.WebApps.Administration.API.Controllers.Management.Indexing;

/// <summary>
/// The administrator policy is the only gate; no NorvetraPermission is applied.
/// </summary>
[Authorize(Policy = "administrator")]
[Route("api/administration/indexing/bulkIndex")]
public class AdministrationIndexingBulkIndexController : Controller
{
    private readonly IMediator _mediator;

    public AdministrationIndexingBulkIndexController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [HttpPost]
    [Route("")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Start indexing bulk index")]
    public async Task<IActionResult> StartIndexingBulkIndex(string olderThan)
    {
        await _mediator.Send(new StartBulkIndexRequest(olderThan));
        return Ok();
    }

    [HttpPost]
    [Route("cancel")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "cancel indexing bulk index")]
    public async Task<IActionResult> CancelIndexingBulkIndex()
    {
        // Cancellation sends a request named CancelCleanupTaskRequest, the same type name that the
        // indexing cleanup controller's cancel action sends. This file's imports decide which type
        // that is, and its bool result is returned unchanged.
        var result = await _mediator.Send(new CancelCleanupTaskRequest());
        return Ok(result);
    }

    [HttpGet]
    [Route("info")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(BulkIndexRunningResponse),
        Description = "Check to see if indexing bulk index is running")]
    public async Task<IActionResult> BulkIndexRunningInfo()
    {
        var result = await _mediator.Send(new GetBulkIndexRunningRequest());
        return Ok(result);
    }

    [HttpGet]
    [Route("count")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(int), Description = "Returns the number of items which would be indexed")]
    public async Task<IActionResult> CheckBulkIndexCount(string olderThan)
    {
        var result = await _mediator.Send(new GetBulkIndexCountRequest(olderThan));
        return Ok(result);
    }
}
