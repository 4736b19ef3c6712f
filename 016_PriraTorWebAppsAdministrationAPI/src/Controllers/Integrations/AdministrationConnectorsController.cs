/*
 * ASP.NET Core controller that exposes connector types and connector instances under
 * api/administration/connectors. Each action copies route, query and body values into a MediatR
 * request and returns the handler's result with 200 OK, so all of the work is done by the
 * handlers. The class-level NorvetraPermission attribute covers every action. Six actions also
 * require the Administrator policy. Reading, updating and testing a single instance instead use
 * the access-key attributes, which refer to the instanceId parameter. Actions share no state
 * beyond the injected mediator.
 */
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
using PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Controllers.Integrations;

[Route("api/administration/connectors")]
[NorvetraPermission("integrations", "integrations") ]
public class AdministrationConnectorsController : ControllerBase
{
    /// <summary>
    /// Only dependency; every action goes through it, and none catches exceptions from Send.
    /// </summary>
    private readonly IMediator _mediator;

    public AdministrationConnectorsController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [Authorize("Administrator")]
    [HttpGet("types")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(IReadOnlyList<ConnectorType>), Description = "Gets the available connector types")]
    public async Task<IActionResult> GetTypes()
    {
        // The handler's result goes straight into Ok with no mapping, so its shape is the response
        // contract.
        var response = await _mediator.Send(new GetConnectorTypesQuery());
        return Ok(response);
    }

    [Authorize("Administrator")]
    [HttpGet("types/{typeId}/connectionTemplate")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ConnectorConnectionTemplate), Description = "Gets the connection settings definitions for a connector type")]
    public async Task<IActionResult> GetConnectionTemplate(string typeId)
    {
        // The route's typeId is sent as the request's ConnectorId, so clients pass a connector
        // type identifier here.
        var response = await _mediator.Send(new GetConnectorConnectionTemplateRequest { ConnectorId = typeId });
        return Ok(response);
    }

    [Authorize("Administrator")]
    [HttpGet("instances")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(IReadOnlyList<ConnectorInstanceInfo>), Description = "Gets the configured connector instances")]
    public async Task<IActionResult> GetInstances()
    {
        var response = await _mediator.Send(new GetConnectorInstancesQuery());
        return Ok(response);
    }

    /// <summary>
    /// This action uses access-key authorization instead of the Administrator policy. The
    /// permission attribute names "connector" and "instanceId", which is this action's route
    /// parameter.
    /// </summary>
    [NorvetraAccessKeyAuthorize]
    [NorvetraAccessKeyPermission("connector", "instanceId")]
    [HttpGet("instances/{instanceId}")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ConnectorInstance), Description = "Gets the configured connector instances")]
    public async Task<IActionResult> GetInstanceById(Guid instanceId)
    {
        var response = await _mediator.Send(new GetConnectorInstanceRequest { Id = instanceId });
        return Ok(response);
    }

    [Authorize("Administrator")]
    [HttpPost("instances")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ConnectorInstance), Description = "Create a new connector instances")]
    public async Task<IActionResult> CreateInstance([FromBody] UpdateConnectorInstance model)
    {
        // Creation takes no Id; only the four body fields are forwarded to the handler.
        var response = await _mediator.Send(new CreateConnectorInstanceRequest
        {
            Name = model.Name,
            Description = model.Description,
            ConnectorId = model.ConnectorId,
            ConnectionSettings = model.ConnectionSettings
        });
        return Ok(response);
    }

    [NorvetraAccessKeyAuthorize]
    [NorvetraAccessKeyPermission("connector", "instanceId")]
    [HttpPost("instances/{instanceId}")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ConnectorInstance), Description = "Update an existing connector instances")]
    public async Task<IActionResult> UpdateInstance(Guid instanceId, [FromBody] UpdateConnectorInstance model)
    {
        // The Id comes from the route, so the URL decides which instance is updated; the rest is
        // copied from the same body type used for creation.
        var response = await _mediator.Send(new UpdateConnectorInstanceRequest
        {
            Id = instanceId,
            Name = model.Name,
            Description = model.Description,
            ConnectorId = model.ConnectorId,
            ConnectionSettings = model.ConnectionSettings
        });
        return Ok(response);
    }

    [Authorize("Administrator")]
    [HttpDelete("instances/{instanceId}")]
    [SwaggerResponse(HttpStatusCode.NoContent, typeof(ConnectorInstance), Description = "Delete an existing connector instances")]
    public async Task<IActionResult> DeleteInstance(Guid instanceId)
    {
        await _mediator.Send(new DeleteConnectorInstanceRequest { Id = instanceId });
        return Ok();
    }

    /// <summary>
    /// The access-key permission names "instanceId", which here is an optional query value rather
    /// than a route segment.
    /// </summary>
    [NorvetraAccessKeyAuthorize]
    [NorvetraAccessKeyPermission("connector", "instanceId")]
    [HttpPost("testAuthentication")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(TestConnectorAuthenticationResponse), Description = "Check the connector can authenticate the current user")]
    public async Task<IActionResult> TestAuthentication([FromQuery] Guid? instanceId, [FromBody] UpdateConnectorInstance model)
    {
        // Id is nullable and sent as null when the query has no instanceId. The body fields are
        // forwarded as given, so settings in the body reach the handler alongside the optional Id.
        var response = await _mediator.Send(new TestConnectorAuthenticationRequest
        {
            Id = instanceId,
            Name = model.Name,
            Description = model.Description,
            ConnectorId = model.ConnectorId,
            ConnectionSettings = model.ConnectionSettings
        });
        return Ok(response);
    }

    [Authorize("Administrator")]
    [HttpGet("instances/{instanceId}/usage")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ConnectorUsageResponseModel), Description = "Check the usage of the connector")]
    public async Task<IActionResult> GetInstanceUsage(Guid instanceId)
    {
        // This request is built through its constructor with the route value, unlike the object
        // initializers used by the other actions.
        var response = await _mediator.Send(new GetConnectorUsageRequest(instanceId));
        return Ok(response);
    }
}
