// Written for the build: the controller that sends 089's integration requests (Request/Integrations), whose handlers
// were shipped without it. It sits under api/integrations, where the connectors' default OAuth redirect URI points
// (".../api/integrations/oAuthCallback"); the provider sends the browser back there with the state the
// auth-parameters answer put in its authorisation URL. The routes of the credentials and auth-parameters actions
// follow the requests' own names (none was shipped).
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Web.API.Models.Integrations;
using PriraTor.WebApps.Web.API.Request.Integrations;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Web.API;

[Route("api/integrations")]
[Authorize]
public class IntegrationsController : Controller
{
    private readonly IMediator _mediator;

    public IntegrationsController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [HttpGet("{integrationId}/authParameters")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetAuthorisationParamsResponse), Description = "Interactive sign-in parameters of the integration")]
    public async Task<IActionResult> GetAuthParameters(Guid integrationId, CancellationToken cancellationToken)
    {
        return Ok(await _mediator.Send(new GetAuthParametersRequest(integrationId), cancellationToken));
    }

    [HttpPut("{instanceId}/credentials")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Credentials kept for the session")]
    public async Task<IActionResult> PutCredentials(Guid instanceId, [FromBody] IntegrationCredentialsPayload payload, CancellationToken cancellationToken)
    {
        await _mediator.Send(new PutIntegrationCredentialsRequest(instanceId, payload), cancellationToken);
        return Ok();
    }

    [HttpGet("oAuthCallback")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Authorisation kept for the session's integration")]
    public async Task<IActionResult> OAuthCallback(CancellationToken cancellationToken)
    {
        await _mediator.Send(new OAuthCallbackRequest(), cancellationToken);
        return Ok();
    }
}
