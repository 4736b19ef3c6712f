/*
 * Serves four read-only GET endpoints. Each one sends a parameterless request object through
 * MediatR with the caller's cancellation token and returns the handler's result as a 200 OK body.
 * The controller holds no logic of its own, so every value it returns is decided by the matching
 * request handler.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Web.Authorization.NorvetraAuthorization;
using PriraTor.WebApps.Web.Requests.Configuration;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Web.Controllers;

/// <summary>
/// Every action below shares the api/configuration prefix and the NorvetraAuthorize check set on the
/// class.
/// </summary>
[Route("api/configuration")]
[NorvetraAuthorize]
public class ConfigurationController : Controller
{
    /// <summary>
    /// This is the controller's only dependency. Every action goes through it, so changing what an
    /// endpoint returns means changing its handler.
    /// </summary>
    private readonly IMediator _mediator;

    public ConfigurationController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [HttpGet, Route("showEditField")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool),
        Description = "Whether to display the ability to edit a field in the front end")]
    public async Task<IActionResult> CanEditFields(CancellationToken cancellationToken)
    {
        // The SwaggerResponse types only document the body; Ok serialises whatever object the
        // handler returns.
        var result = await _mediator.Send(new GetCanEditFieldsRequest(), cancellationToken);
        return Ok(result);
    }

    [HttpGet, Route("permissions")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(string[]),
        Description = "Returns the list of permissions the current user has access to")]
    public async Task<IActionResult> GetCurrentUserPermissions(CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new GetCurrentUserPermissionsRequest(), cancellationToken);
        return Ok(result);
    }

    [HttpGet, Route("pages/azureMode")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "Whether NORVETRA is running in Azure mode or not")]
    public async Task<IActionResult> GetAzureMode(CancellationToken cancellationToken = default)
    {
        // Under MVC the token binds to the request's abort signal; the default applies only when
        // the method is called directly.
        var result = await _mediator.Send(new GetAzureModeRequest(), cancellationToken);
        return Ok(result);
    }

    [HttpGet, Route("ocrThreadLimit")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(int),
        Description = "Maximum number of thread the OCR engine is allowed to consume while running")]
    public async Task<IActionResult> GetOcrThreadLimit(CancellationToken cancellationToken = default)
    {
        var result = await _mediator.Send(new GetOcrThreadLimitRequest(), cancellationToken);
        return Ok(result);
    }
}
