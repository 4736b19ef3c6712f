/*
 * Exposes administration endpoints for PriraTor instances, their routes and document queues, a
 * connection test and server pools. Every action turns its route values, query flags or body into
 * a MediatR request, awaits it with the request's cancellation token and answers 200 OK. Reads,
 * creates and updates return the handler's result. Deletes and the pool enable and disable actions
 * return an empty OK. The controller holds no state beyond the injected mediator, so no call has
 * to come before another.
 */
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor;
using static PriraTor.WebApps.Administration.API.Controllers.Permissions.RequiredPermission;
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers;

/// <summary>
/// Routes resolve under api/administration/prirator and need the administrator policy plus full
/// permission on the prirator area for every action below.
/// </summary>
[Route("api/administration/prirator")]
[Authorize(Policy = "administrator")]
[NorvetraPermission("prirator", "prirator", requiredPermission: Permission.Full)]
public class AdministrationIntegrationsPriraTorController : Controller
{
    
    /// <summary>
    /// Its only dependency; actions build no results themselves and just forward requests through
    /// it.
    /// </summary>
    private readonly IMediator _mediator;

    public AdministrationIntegrationsPriraTorController(IMediator mediator)
    {
        _mediator = mediator;
    }
    
    /// <summary>
    /// Lists all instances with no filter or paging parameters.
    /// </summary>
    [Route("instances")]
    [HttpGet]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Instance[]), Description = "Gets instances of PriraTor")]
    public async Task<IActionResult> GetInstances(CancellationToken ct)
    {
        var instances = await _mediator.Send(new GetInstancesRequest(), ct);

        return Ok(instances);
    }

    /// <summary>
    /// The id segment binds to a Guid and is the same key used by the delete and update actions on
    /// this route.
    /// </summary>
    [Route("instances/{id}")]
    [HttpGet]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Instance), Description = "Gets an instance of PriraTor")]
    public async Task<IActionResult> GetInstance(Guid id, CancellationToken ct)
    {
        var instance = await _mediator.Send(new GetInstanceRequest(id), ct);

        return Ok(instance);
    }

    [Route("instances/{id}")]
    [HttpDelete]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void), Description = "Removed an instance of PriraTor")]
    public async Task<IActionResult> DeleteInstance(Guid id, CancellationToken ct)
    {
        // Nothing comes back from the handler here, so the action answers with an OK that has no
        // body.
        await _mediator.Send(new DeleteInstanceRequest(id), ct);
        
        return Ok();
    }

    /// <summary>
    /// The route id picks the instance to change and the body carries the new values; both go into
    /// one request.
    /// </summary>
    [Route("instances/{id}")]
    [HttpPut]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Instance), Description = "Successfully updated")]
    [SwaggerResponse(System.Net.HttpStatusCode.NotFound, typeof(void), Description = "Existing instance could not be found")]
    public async Task<IActionResult> UpdateInstance(Guid id, [FromBody]UpdateInstancePayload instance, CancellationToken ct)
    {
        var result = await _mediator.Send(new UpdateInstanceRequest(id, instance), ct);
        return Ok(result);
    }

    /// <summary>
    /// Creation has its own "create" segment instead of a POST on "instances", and it uses the same
    /// payload type as update.
    /// </summary>
    [Route("instances/create")]
    [HttpPost]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Instance), Description = "Successfully created")]
    public async Task<IActionResult> CreateInstance([FromBody] UpdateInstancePayload instance, CancellationToken ct)
    {
        var result = await _mediator.Send(new CreateInstanceRequest(instance), ct);
        return Ok(result);
    }

    /// <summary>
    /// Routes and queues are scoped to one instance by the instanceId segment.
    /// </summary>
    [Route("instances/{instanceId}/routes")]
    [HttpGet]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Route[]), Description = "Successfully queried routes")]
    public async Task<IActionResult> GetRoutes(Guid instanceId, CancellationToken ct)
    {
        var result = await _mediator.Send(new GetRoutesRequest(instanceId), ct);
        return Ok(result);
    }

    [Route("instances/{instanceId}/queues")]
    [HttpGet]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(DocumentQueue[]), Description = "Successfully queried queues")]
    public async Task<IActionResult> GetDocumentQueues(Guid instanceId, CancellationToken ct)
    {
        var result = await _mediator.Send(new GetDocumentQueuesRequest(instanceId), ct);
        return Ok(result);
    }

    /// <summary>
    /// Takes the connection details in the body, so a server can be checked before any instance is
    /// saved for it.
    /// </summary>
    [Route("test")]
    [HttpPost]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(PriraTorServerTestResult), Description = "Successfully connected to provided instance")]
    public async Task<IActionResult> TestConnection([FromBody]PriraTorServerTestRequest request, CancellationToken ct)
    {
        var result = await _mediator.Send(new TestConnectionRequest(request), ct);
        return Ok(result);
    }
    
    /// <summary>
    /// Pools share this path for listing with GET and creating with POST.
    /// </summary>
    [Route("pools")]
    [HttpGet]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(GetPoolsResponse), Description = "Successfully listed PriraTor Server pools")]
    public async Task<IActionResult> GetPools(CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new GetPoolsRequest(), cancellationToken);
        return Ok(result);
    }
    
    [Route("pools")]
    [HttpPost]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Pool), Description = "Successfully created PriraTor Server Pool")]
    public async Task<IActionResult> CreatePool([FromBody] UpdatePoolPayload payload, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new CreatePoolRequest(payload), cancellationToken);
        return Ok(result);
    }
    
    /// <summary>
    /// The route name GetPool lets other code generate this pool's URL by name instead of building
    /// the path by hand.
    /// </summary>
    [Route("pools/{id}", Name = "GetPool")]
    [HttpGet]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Pool), Description = "Successfully retrieved pool")]
    public async Task<IActionResult> GetPool(Guid id, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new GetPoolRequest(id), cancellationToken);
        return Ok(result);
    }
    
    [Route("pools/{id}")]
    [HttpPut]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Pool), Description = "Successfully updated pool")]
    public async Task<IActionResult> UpdatePool(Guid id, [FromBody] UpdatePoolPayload payload, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new UpdatePoolRequest(id, payload), cancellationToken);
        return Ok(result);
    }
    
    [Route("pools/{id}")]
    [HttpDelete]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void), Description = "Successfully removed pool")]
    public async Task<IActionResult> DeletePool(Guid id, CancellationToken cancellationToken)
    {
        await _mediator.Send(new DeletePoolRequest(id), cancellationToken);
        return Ok();
    }
    
    /// <summary>
    /// Both flags come from the query string and default to cached, non-universal routes. For
    /// example, pools/{id}/routes?universalRoutes=true sends Cached true and Universal true.
    /// </summary>
    [Route("pools/{poolId}/routes")]
    [HttpGet]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(GetPoolRoutesResponse), Description = "Get routes for members in the pool")]
    public async Task<IActionResult> GetRoutesForPool(Guid poolId, CancellationToken cancellationToken, [FromQuery] bool useCached = true, [FromQuery] bool universalRoutes = false)
    {
        // The flags are set as properties on the request, not passed to its constructor, which
        // takes only the pool id.
        var result = await _mediator.Send(new GetPoolRoutesRequest(poolId){ Cached = useCached, Universal = universalRoutes }, cancellationToken);
        return Ok(result);
    }
    
    /// <summary>
    /// Enabling and disabling act on the same "enabled" sub-resource: PUT turns it on and DELETE
    /// turns it off.
    /// </summary>
    [Route("pools/{id}/enabled")]
    [HttpPut]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void), Description = "Successfully enabled pool")]
    public async Task<IActionResult> EnablePool(Guid id, CancellationToken cancellationToken)
    {
        await _mediator.Send(new EnablePoolRequest(id), cancellationToken);
        return Ok();
    }
    
    [Route("pools/{id}/enabled")]
    [HttpDelete]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void), Description = "Successfully disabled pool")]
    public async Task<IActionResult> DisablePool(Guid id, CancellationToken cancellationToken)
    {
        await _mediator.Send(new DisablePoolRequest(id), cancellationToken);
        return Ok();
    }
}
