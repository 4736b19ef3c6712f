/*
 * Lists, adds and deletes the current user's application keys under api/account/applications. All
 * three actions require authentication. Each one builds a single MediatR request and returns the
 * handler's result as 200. No action reads the caller's identity, so the handlers decide whose
 * keys are affected.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.API.Models.Keys;
using PriraTor.WebApps.Account.API.Requests.Keys;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Account.API.Controllers;

[Route("api/account/applications")]
[Authorize]
[ApiController]
public class AppKeysController : Controller
{
    private readonly IMediator _mediator;

    public AppKeysController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [HttpGet, Route("")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ApplicationKeyModel[]), Description = "Gets the current user's application keys")]
    public async Task<IActionResult> GetKeys(CancellationToken ct)
    {
        var request = new GetApplicationKeysRequest();

        var users = await _mediator.Send(request, ct);

        return Ok(users);
    }
    
    /// <summary>
    /// applicationId is bound from the URL segment as a Guid.
    /// </summary>
    [HttpDelete, Route("{applicationId}")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Removes a key from a users collection")]
    public async Task<IActionResult> DeleteKey(Guid applicationId, CancellationToken ct)
    {
        // A segment that does not parse as a Guid fails model binding, and ApiController answers
        // 400 before this line runs.
        var request = new DeleteApplicationKeyRequest(applicationId);

        await _mediator.Send(request, ct);

        return Ok();
    }
    
    [HttpPost, Route("")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ApplicationKeyModel), Description = "Creates a key with the provided details")]
    public async Task<IActionResult> AddKey([FromBody] ApplicationKeyModel request, CancellationToken ct)
    {
        // The bound body is passed on unchanged. The client receives the model the handler
        // returns, not the one it sent.
        var mediatorRequest = new AddApplicationKeyRequest(request);

        var model = await _mediator.Send(mediatorRequest, ct);

        return Ok(model);
    }
}
