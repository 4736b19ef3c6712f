/*
 * Serves database maintenance under api/administration/database: reading database info, rebuilding
 * indexes, scheduling rebuilds and refreshing metadata values. Each action forwards its input in a
 * MediatR request and returns the handler's result through Ok. All four actions carry identical
 * NorvetraPermission arguments, so one grant covers every action here.
 */
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Database;
using PriraTor.WebApps.Administration.API.Requests.Database;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;

namespace PriraTor.WebApps.Administration.API.Controllers;

/// <summary>
/// Unlike the dashboard controller, this one does not ignore permissions, so each action also needs
/// the matching NorvetraPermission grant on top of the administrator policy.
/// </summary>
[Authorize(Policy = "administrator")]
[Route("api/administration/database")]
public class AdministrationDatabaseController : Controller
{
    /// <summary>
    /// The injected mediator is the only field, so the actions share no other state.
    /// </summary>
    private readonly IMediator _mediator;

    public AdministrationDatabaseController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [Route("")]
    [HttpGet]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetDatabaseInfoModel))]
    [NorvetraPermission("adminActions", "adminActions.database", 1)]
    public async Task<IActionResult> GetDatabaseInfo(CancellationToken cancellationToken = default)
    {
        var databaseInfo = await _mediator.Send(new GetDatabaseInfoRequest(), cancellationToken);

        return Ok(databaseInfo);
    }

    /// <summary>
    /// This is a POST because it triggers work rather than reading it.
    /// </summary>
    [Route("rebuild")]
    [HttpPost]
    [SwaggerResponse(HttpStatusCode.OK, typeof(DatabaseInfo))]
    [NorvetraPermission("adminActions", "adminActions.database", 1)]
    public async Task<IActionResult> RebuildDatabaseIndexes([FromBody] DatabaseInfo databaseToRebuild, CancellationToken cancellationToken = default)
    {
        // The request body is deserialized into DatabaseInfo and handed to the handler as is. The
        // response is documented as the same type.
        var databaseRebuilt = await _mediator.Send(new RebuildDatabaseIndexesRequest(databaseToRebuild), cancellationToken);

        return Ok(databaseRebuilt);
    }

    /// <summary>
    /// runToday and schedule have no binding attribute. On a plain Controller these simple types
    /// are bound from route, query string or form values, and each stays null when absent.
    /// </summary>
    [Route("schedule")]
    [HttpPost]
    [SwaggerResponse(HttpStatusCode.OK, typeof(DatabaseSettingsModel))]
    [NorvetraPermission("adminActions", "adminActions.database", 1)]
    public async Task<IActionResult> ScheduleRebuildDatabaseIndexes(bool? runToday, string schedule, CancellationToken cancellationToken = default)
    {
        var settings = await _mediator.Send(new ScheduleRebuildDatabaseIndexesRequest(runToday, schedule), cancellationToken);

        return Ok(settings);
    }

    [Route("refreshMetadataValues")]
    [HttpPost]
    [SwaggerResponse(HttpStatusCode.OK, typeof(DatabaseSettingsModel))]
    [NorvetraPermission("adminActions", "adminActions.database", 1)]
    public async Task<IActionResult> RefreshMetadataValues(CancellationToken cancellationToken = default)
    {
        // This action takes no input besides the cancellation token, and the handler's result is
        // returned unchanged.
        var refreshed = await _mediator.Send(new RefreshMetadataValuesRequest(), cancellationToken);

        return Ok(refreshed);
    }
}
