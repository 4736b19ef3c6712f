/*
 * Exposes administration endpoints for integration instances and the overall integrations
 * configuration under api/administration/integrations/brilelin. Each action wraps its route or
 * body input in a MediatR request, awaits the handler with the caller's cancellation token and
 * returns the result as 200 OK. The controller keeps no state of its own beyond the injected
 * mediator, so calls do not depend on one another. SetConfiguration is the only action that sends
 * two requests, saving first and then reading the configuration back.
 */
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using static PriraTor.WebApps.Administration.API.Controllers.Permissions.RequiredPermission;

namespace PriraTor.WebApps.Administration.API.Controllers;

/// <summary>
/// Both the administrator policy and full permission on the integrations area must pass before any
/// action here runs.
/// </summary>
[Authorize(Policy = "administrator")]
[Route("api/administration/integrations/brilelin")]
[NorvetraPermission("integrations", "integrations", requiredPermission: Permission.Full)]
public class AdministrationIntegrationsBrilelinController : Controller
{
    
    /// <summary>
    /// Its only dependency; every action sends its work through this mediator and builds no results
    /// itself.
    /// </summary>
    private readonly IMediator _mediator;

    public AdministrationIntegrationsBrilelinController(IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// The type id is taken from the route as a plain string and passed on unchanged to build the
    /// settings template for that integration type.
    /// </summary>
    [HttpGet("types/{typeId}/instanceTemplate")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ConnectorInstanceModel), Description = "Gets the connection settings definitions for an integration type")]
    public async Task<IActionResult> GetInstanceTemplate(string typeId, CancellationToken cancellationToken = default)
    {
        var definition = await _mediator.Send(new GetIntegrationInstanceTemplate(typeId), cancellationToken);

        return Ok(definition);
    }
    
    /// <summary>
    /// Creation and update both take the same IntegrationInstance body and differ only in HTTP verb
    /// and the request type sent.
    /// </summary>
    [HttpPost("instances")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ConnectorInstanceModel), Description = "Successfully saved integration settings")]
    public async Task<IActionResult> CreateInstance([FromBody] IntegrationInstance integrationInstance, CancellationToken cancellationToken = default)
    {
        var response = await _mediator.Send(new CreateIntegrationInstance(integrationInstance), cancellationToken);
        
        return Ok(response);
    }
    
    [HttpPut("instances")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ConnectorInstanceModel), Description = "Successfully saved integration settings")]
    public async Task<IActionResult> UpdateInstance([FromBody] IntegrationInstance integrationInstance, CancellationToken cancellationToken = default)
    {
        // Unlike the PriraTor controller, the instance id travels inside the body rather than the
        // route, so the same route serves every instance.
        var response = await _mediator.Send(new UpdateIntegrationInstance(integrationInstance), cancellationToken);
        
        return Ok(response);
    }

    /// <summary>
    /// Deletion is the one instance action keyed by a Guid in the route, and it returns the
    /// handler's result rather than an empty body.
    /// </summary>
    [HttpDelete("instances/{instanceId}")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(bool), Description = "Successfully saved integration settings")]
    public async Task<IActionResult> DeleteInstance(Guid instanceId, CancellationToken cancellationToken = default)
    {
        var response = await _mediator.Send(new DeleteIntegrationInstance(instanceId), cancellationToken);
        
        return Ok(response);
    }
    
    [HttpGet("settings")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(IntegrationsConfiguration), Description = "Successfully listed integration settings")]
    public async Task<IActionResult> GetConfiguration(CancellationToken cancellationToken = default)
    {
        var integrationsConfiguration = await _mediator.Send(new GetIntegrationsConfiguration(), cancellationToken);

        return Ok(integrationsConfiguration);
    }

    [HttpPost("settings")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(IntegrationsConfiguration), Description = "Successfully saved integration settings")]
    public async Task<IActionResult> SetConfiguration([FromBody] UpdateIntegrationsConfiguration integrationsConfiguration, CancellationToken cancellationToken = default)
    {
        // The save must be awaited before the read below, so that the returned settings are those
        // stored after this update.
        await _mediator.Send(new SetIntegrationsConfiguration(integrationsConfiguration), cancellationToken);

        var updatedSettings = await _mediator.Send(new GetIntegrationsConfiguration(), cancellationToken);

        return Ok(updatedSettings);
    }

    /// <summary>
    /// Uses POST so that a whole, possibly unsaved, instance with its login details travels in the
    /// body and is only checked.
    /// </summary>
    [HttpPost("checkLogin")]
    [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(CheckIntegrationLoginResponse), Description = "Check if the logins of an integration are valid")]
    public async Task<IActionResult> CheckIntegrationLogin([FromBody] IntegrationInstance instance,CancellationToken cancellationToken = default)
    {
        var response = await _mediator.Send(new CheckIntegrationLoginRequest(instance),cancellationToken);

        return Ok(response);
    }
}
