/*
 * Serves the queue-selection step of an indexing frontend. Each action pairs the frontend id from
 * the route with a query from the JSON body and wraps both in a request for MediatR. The handler's
 * answer is returned unchanged.
 */
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Models.Frontends.QueueSelection;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.License.Filters;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;

namespace PriraTor.WebApps.App.Indexing.API.Controllers;

[LicensedApi("RIA")]
[Route("api/app/indexing/frontends/{frontendId:guid}/queueSelection")]
public class IndexingQueueFrontendController : Controller
{
    private readonly IMediator _mediator;

    public IndexingQueueFrontendController(IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// Gets list of pages for the current context
    /// </summary>
    [SwaggerResponse(HttpStatusCode.OK, typeof(IndexingPageModel[]), Description = "Gets list of pages for the current context")]
    [SwaggerResponse(HttpStatusCode.NoContent, typeof(void), Description = "Frontend has no queue selection available. Call Queue query directly")]
    [HttpPost("pages")]
    public async Task<IActionResult> GetPages([FromRoute] Guid frontendId, [FromBody] QueueSelectionFrontendPagesQuery query, CancellationToken cancellationToken)
    {
        // With ASP.NET Core's default output formatters, a null value passed to Ok is written as
        // 204 No Content. That is how the documented NoContent response comes about when the
        // handler returns null.
        var result = await _mediator.Send(new GetIndexingQueueFrontendPagesRequest(frontendId, query), cancellationToken);
        return Ok(result);
    }

    /// <summary>
    /// Gets list of queues for the current context
    /// </summary>
    [SwaggerResponse(HttpStatusCode.OK, typeof(IndexingQueueModel[]), Description = "Gets list of queues for the current context")]
    [HttpPost("queues")]
    public async Task<IActionResult> GetQueues([FromRoute] Guid frontendId, [FromBody] QueueSelectionFrontendQueuesQuery query, CancellationToken cancellationToken)
    {
        // Same flow as GetPages, with a queue query; the handler's queue list is the 200 body.
        var result = await _mediator.Send(new GetIndexingQueueFrontendQueuesRequest(frontendId, query), cancellationToken);
        return Ok(result);
    }
}
