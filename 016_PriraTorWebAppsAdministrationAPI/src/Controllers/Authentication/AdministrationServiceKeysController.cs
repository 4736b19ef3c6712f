/*
 * Holds two administrator controllers that manage keys through MediatR. One lists, generates, adds
 * and deletes service keys; the other lists, creates and deletes temporary admin keys. Each action
 * builds a request object, sends it, and returns 200 OK with either the handler's result or an
 * empty body. The namespace comes before the using directives, so relative usings such as
 * Permissions and Administration.API.Models resolve against the enclosing namespaces. The temp
 * admin key requests are reached through partly qualified names rather than a using.
 */
namespace PriraTor.WebApps.Administration.API.Controllers.Authentication;

using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Administration.API.Models.Authentication;
using Administration.API.Models.Authentication.TempAdminKeys;
using Administration.API.Requests.Authentication.ServiceKeys;
using NSwag.Annotations;
using Permissions;

[Authorize(Policy = "administrator")]
[Route("api/administration/serviceKeys")]
[NorvetraPermission("authentication", "authentication.serviceKeys")]
public class AdministrationServiceKeysController : Controller
{
    private readonly IMediator _mediator;
    
    public AdministrationServiceKeysController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [HttpGet]
    [Route("")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(List<ServiceKeyModel>), Description = "Returns all of the service keys")]
    public async Task<IActionResult> GetServiceKeys(CancellationToken cancellationToken)
    {
        var r = await _mediator.Send(new GetServiceKeysRequest(), cancellationToken);
        
        return Ok(r);
    }

    /// <summary>
    /// Returns whatever key string the handler produces; this action sends no model and does not
    /// call the add request itself.
    /// </summary>
    [HttpGet]
    [Route("generate")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(string), Description = "Generates a random api key")]
    public async Task<IActionResult> GenerateKey(CancellationToken cancellationToken)
    {
        var r = await _mediator.Send(new GenerateKeyRequest(), cancellationToken);
        
        return Ok(r);
    }

    /// <summary>
    /// Shares the empty route with the list and add actions and is told apart by the DELETE verb.
    /// Because the route has no template for it, the Guid id is bound from outside the route, for
    /// example from the query string.
    /// </summary>
    [HttpDelete]
    [Route("")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Deletes a service key")]
    public async Task<IActionResult> DeleteServiceKey(Guid id, CancellationToken cancellationToken)
    {
        await _mediator.Send(new DeleteServiceKeyRequest(id), cancellationToken);
        
        return Ok();
    }
    
    [HttpPost]
    [Route("")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Adds a new service key")]
    public async Task<IActionResult> AddServiceKey([FromBody] ServiceKeyModel serviceKey, CancellationToken cancellationToken)
    {
        await _mediator.Send(new AddServiceKeyRequest(serviceKey), cancellationToken);
        
        return Ok();
    }
}

/// <summary>
/// This controller has only the administrator policy, with no NorvetraPermission check like the other
/// controllers.
/// </summary>
[Authorize(Policy = "administrator")]
[Route("api/administration/tempAdminKeys")]
public class AdministrationTempAdminKeysController : Controller
{
    private readonly IMediator _mediator;

    public AdministrationTempAdminKeysController(IMediator mediator)
    {
        _mediator = mediator;
    }
    
    /// <summary>
    /// Listing uses POST so the filter can travel in the body. pageSize and pageNumber are bound
    /// from outside the body, such as the query string, and all three values are passed to the
    /// request unchanged.
    /// </summary>
    [HttpPost]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetTempAdminKeyResponse), Description = "Returns the temp admin key list")]
    public async Task<IActionResult> GetTempAdminKeys([FromBody] GetTempAdminKeyFilter filter, int pageSize, int pageNumber,
        CancellationToken cancellationToken)
    {
        var r = await _mediator.Send(new Requests.Authentication.TempAdminKeys.GetTempAdminKeysRequest(filter, pageSize, pageNumber), cancellationToken);
        
        return Ok(r);
    }
    
    /// <summary>
    /// Has no route template of its own, so it answers DELETE on the controller route, with the int
    /// id taken from outside the body.
    /// </summary>
    [HttpDelete]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "Deletes a temp admin key")]
    public async Task<IActionResult> DeleteTempAdminKey(int id,
        CancellationToken cancellationToken)
    {
        await _mediator.Send(new Requests.Authentication.TempAdminKeys.DeleteTempAdminKeyRequest(id), cancellationToken);
        
        return Ok();
    }
    
    [HttpPost]
    [Route("create")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(TempAdminKeyModel), Description = "Adds a new service key")]
    public async Task<IActionResult> CreateTempAdminKey([FromBody] TempAdminKeyModel adminKey, CancellationToken cancellationToken)
    {
        // Unlike AddServiceKey, this action returns the create result to the caller, so the
        // response carries the model the handler produced.
        var keyModel = await _mediator.Send(new Requests.Authentication.TempAdminKeys.CreateTempAdminKeyRequest(adminKey), cancellationToken);
        
        return Ok(keyModel);
    }
}
