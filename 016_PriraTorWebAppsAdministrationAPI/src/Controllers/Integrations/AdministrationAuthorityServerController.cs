using System.Net;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Requests;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Integrations;

/// <summary>
/// Only callers meeting the "Administrator" policy reach any of these endpoints; each action also
/// carries its own NorvetraPermission key.
/// </summary>
[Authorize(Policy = "Administrator")]
[Route("administration/authority")]
public class AdministrationAuthorityServerController : Controller
{
    private readonly IMediator _mediator;
    private readonly ILogger<AdministrationAuthorityServerController> _logger;

    public AdministrationAuthorityServerController(IMediator mediator,
        ILogger<AdministrationAuthorityServerController> logger)
    {
        _mediator = mediator;
        _logger = logger;
    }

    /// <summary>
    /// Returns the current authority server configuration
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    [HttpGet, Route("server")]
    [NorvetraPermission("authority", "authority.configuration.read",
        ControlType.NavigationPanelItem)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(AuthorityServerConfiguration),
        Description = "Returns the settings for the authority server")]
    public async Task<IActionResult> GetServerConfiguration(CancellationToken cancellationToken = default)
    {
        var result = await _mediator.Send(new GetServerConfigurationRequest(), cancellationToken);

        return Ok(result);
    }

    /// <summary>
    /// Returns the current authority server info if supplied, otherwise the current stored configuration
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    [HttpGet, Route("server/info")]
    [NorvetraPermission("authority", "authority.configuration.read", ControlType.None)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(AuthorityServerInfo),
        Description = "Returns the info for the authority server")]
    public async Task<IActionResult> GetServerInfo(CancellationToken cancellationToken)
    {
        // With no configuration passed, the request falls back to the stored settings; the PUT on
        // the same route passes a configuration to test.
        var result = await _mediator.Send(new GetServerInfoRequest(), cancellationToken);

        return Ok(result);
    }


    /// <summary>
    /// Update the current Authority Server Configuration
    /// </summary>
    /// <param name="serverConfiguration"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    [HttpPut, Route("server")]
    [NorvetraPermission("authority", "authority.configuration.write", ControlType.CustomButton,
        "Allows a user to change the server configuration of the Authority Server", "wrench")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(AuthorityServerConfiguration),
        Description = "Updated Authority Configuration")]
    public async Task<IActionResult> UpdateServerConfiguration(
        [FromBody] AuthorityServerConfiguration serverConfiguration,
        CancellationToken cancellationToken)
    {
        // The update is sent first and the configuration is then read back in a separate request,
        // so the response shows what was stored rather than echoing the request body.
        await _mediator.Send(new UpdateAuthorityServerConfigurationRequest(serverConfiguration), cancellationToken);

        _logger.LogDebug("Server successfully updated. Returning new configuration");
        // If the update throws, this read never runs and the client receives the failure instead
        // of a configuration.
        var response = await _mediator.Send(new GetServerConfigurationRequest(), cancellationToken);
        return Ok(response);
    }


    /// <summary>
    /// Tests the supplied authority server configuration, returns the server info if successful
    /// </summary>
    /// <param name="serverConfiguration"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    [HttpPut, Route("server/info")]
    [NorvetraPermission("authority", "authority.configuration.read", ControlType.None)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(AuthorityServerInfo),
        Description = "Test the supplied settings to authority server")]
    public async Task<IActionResult> TestServerConfiguration(
        [FromBody] AuthorityServerConfiguration serverConfiguration,
        CancellationToken cancellationToken)
    {
        // Runs the same request type as GetServerInfo, but with the supplied settings instead of
        // the stored ones. It needs only the read permission because nothing is saved here.
        var result = await _mediator.Send(new GetServerInfoRequest(serverConfiguration), cancellationToken);

        return Ok(result);
    }


    /// <summary>
    /// Returns the tables from the Authority Server, if a Successfull Connection has been made.
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    [HttpGet, Route("tables")]
    [NorvetraPermission("authority", "authority.lookups", ControlType.CustomButton)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(AuthorityServerTablesResponse),
        Description = "Returns the tables from the Authority Server")]
    public async Task<IActionResult> GetTables(CancellationToken cancellationToken)
    {
        // The handler relies on a working connection to the authority server, so a bad stored
        // configuration shows up here as a failed lookup.
        var response = await _mediator.Send(new GetAuthorityServerTablesRequest(), cancellationToken);

        return Ok(response);
    }

    /// <summary>
    /// Returns the tables row data from the Authority Server, if a Successfull Connection has been made.
    /// </summary>
    /// <param name="tableId"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    [HttpGet, Route("tables/{tableId}/data")]
    [NorvetraPermission("authority", "authority.lookups", ControlType.CustomButton)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(AuthorityServerTableDataResponse),
        Description = "Returns the tables row data")]
    public async Task<IActionResult> GetTableData(int tableId, CancellationToken cancellationToken)
    {
        // tableId comes straight from the route and goes to the handler unchecked; a non-numeric
        // segment fails model binding before this call.
        var response =
            await _mediator.Send(new GetAuthorityServerTableDataRequest(tableId), cancellationToken);

        return Ok(response);
    }

    /// <summary>
    /// Returns the ID Counters from the Authority Server, if a Successfull Connection has been made.
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    [HttpGet, Route("counters")]
    [NorvetraPermission("authority", "authority.counters", ControlType.GridViewCustom)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(AuthorityServerCountersResponse),
        Description = "Returns the ID Counters from the Authority Server")]
    public async Task<IActionResult> GetIDCounters(CancellationToken cancellationToken)
    {
        var response =
            await _mediator.Send(new GetAuthorityServerIDCountersRequest(), cancellationToken);

        return Ok(response);
    }

    /// <summary>
    /// For an Authority Server Table, create the default Data Query that can be executed to retreive data from the Authority Server
    /// </summary>
    /// <param name="tableId"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    [HttpPost, Route("tables/{tableId}/createQuery")]
    [NorvetraPermission("connections", "connections", ControlType.CustomButton)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(CreateAuthorityQueryResponse),
        Description = "Create default data query if possible")]
    public async Task<IActionResult> CreateDataQueryForTable(int tableId, CancellationToken cancellationToken)
    {
        // Although it creates something, this action is guarded by the "connections" permission,
        // not an "authority" one, so granting authority rights alone does not allow it. The
        // response reports whether a default query could be built.
        var response = await _mediator.Send(new CreateAuthorityQueryRequest(tableId), cancellationToken);
        return Ok(response);
    }
}
