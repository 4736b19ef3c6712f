/*
 * Exposes an authorized GET endpoint that sends a capture-device token request for a serial
 * through MediatR and turns the handler's result into the HTTP response.
 */
using System.Net;
using System.Security.Claims;

using PriraTor.WebApps.Web.API.Request.Authentication;
using PriraTor.WebApps.Web.Authentication.ApiKey;

using MediatR;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

using NSwag.Annotations;

namespace PriraTor.WebApps.Web.API;

public class CaptureDeviceAuthenticationController : Controller
{
    private readonly IMediator _mediator;

    public CaptureDeviceAuthenticationController(IMediator mediator)
    {
        _mediator = mediator;
    }
    
    /// <summary>
    /// Both routes map to this one action, so clients reach it with or without the api prefix, and
    /// either path requires an authenticated caller.
    /// </summary>
    [HttpGet]
    [Route("api/authorization/capture")]
    [Route("authorization/capture")]
    [SwaggerResponse(HttpStatusCode.NotFound, typeof (void), Description = "Unable to provide access token")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(string), Description = "Capture device authentication token provided")]
    [SwaggerResponse(HttpStatusCode.PaymentRequired, typeof(void), Description = "Capture device limit, or quota exceeded")]
    [Authorize] 
    public async Task<IActionResult> IssueToken(string serial, CancellationToken cancellationToken = default)
    {
        var token = await _mediator.Send(new IssueCaptureToken(serial), cancellationToken);
        // A null result from the handler becomes 404, matching the NotFound response declared
        // above, and any other value is returned with 200.
        if (token is null)
        {
            return NotFound();
        }

        return Ok(token);
    }    
}
