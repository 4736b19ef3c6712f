/*
 * Gives administrators a paged listing of indexing queues and lets them run a named action on one
 * queue or on a batch of queues. Every action needs write access to the queue management
 * permission. Each passes its inputs unchanged to a MediatR request and returns the handler's
 * result with 200 OK.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Management.Indexing.Queues;
using PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Queues;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Net;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Management.Indexing;

[Authorize(Policy = "administrator")]
[Route("api/administration/indexingManagement/queueManagement")]
public class AdministrationIndexingQueueManagementController : Controller
{
    private readonly IMediator _mediator;

    public AdministrationIndexingQueueManagementController(IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// Listing uses POST so the filter can travel in the JSON body. pageSize and pageNumber come
    /// from the query string and have no defaults, so on this plain Controller an omitted value
    /// binds as 0.
    /// </summary>
    [HttpPost]
    [Route("")]
    [NorvetraPermission("adminActions", "adminActions.indexingManagement.queueManagement", AccessLevel.Write, null, null)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetQueuesResponse), Description = "Gets a list of queues")]
    public async Task<IActionResult> GetQueues([FromBody] GetQueuesFilter filter, int pageSize, int pageNumber, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new GetQueuesRequest(filter, pageSize, pageNumber), cancellationToken);
        return Ok(result);
    }
        
    /// <summary>
    /// queueId is taken from the route and queueAction from the query string. The action name is
    /// not checked here, so its meaning and validation rest with the ActionQueueRequest handler.
    /// </summary>
    [HttpPost]
    [Route("{queueId}")]
    [NorvetraPermission("adminActions", "adminActions.indexingManagement.queueManagement", AccessLevel.Write, null, null)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ActionQueueResponse), Description = "Performs an action on a queue")]
    public async Task<IActionResult> ActionQueue(Guid queueId, string queueAction, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new ActionQueueRequest(queueId, queueAction), cancellationToken);
        return Ok(result);
    }

    /// <summary>
    /// The ids arrive as a JSON array in the body while queueAction stays in the query string.
    /// </summary>
    [HttpPost]
    [Route("bulkAction")]
    [NorvetraPermission("adminActions", "adminActions.indexingManagement.queueManagement", AccessLevel.Write, null, null)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ActionQueueResponse), Description = "Performs an action on a list of queues")]
    public async Task<IActionResult> ActionQueues([FromBody] Guid[] queueIds, string queueAction, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new ActionQueuesRequest(queueIds, queueAction), cancellationToken);
        return Ok(result);
    }
}
