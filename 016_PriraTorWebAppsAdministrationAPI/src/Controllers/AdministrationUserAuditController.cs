using System.Net;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.UserAudit;
using PriraTor.WebApps.Administration.API.Requests.UserAudit;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers;

/// <summary>Administration of user audit logging.</summary>
[Authorize(Policy = "administrator")]
[Route("api/administration/logs/users")]
public class AdministrationUserAuditController : Controller
{
    private readonly IMediator _mediator;

    public AdministrationUserAuditController(IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// Gets the user access logs
    /// </summary>
    /// <remarks>
    /// Get the user's access logs,  in descending order based upon log date/time.
    /// </remarks>
    /// <param name="filter">Filter to select the logs by, optional.</param>
    /// <param name="take">Amount of records to take, optional. Defaults to 50.</param>
    /// <param name="pageNumber">Page number of logs to get, optional. Defaults to 1, the first page.</param>
    /// <param name="cancellationToken"></param>
    /// <returns>Ok<see cref="GetUserAuditLogResponse"/></returns>
    [HttpGet]
    [Route("")]
    [NorvetraPermission("logs", "logs.users", NorvetraPermissionMapMethod.GET)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetUserAuditLogResponse), Description = "Successfully listed user login logs")]
    public async Task<IActionResult> GetUserLogs(
        [FromQuery] GetUserAuditLogFilter filter,
        int take = 50,
        int pageNumber = 1,
        CancellationToken cancellationToken = default)
    {
        // take and pageNumber are passed through unchecked; with the defaults, page 1 holds the 50
        // newest records and page 2 the next 50.
        var result = await _mediator.Send(new GetUserAuditLogsRequest(filter, take, pageNumber), cancellationToken);
            
        return Ok(result);
    }
}
