using System.Net;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.UserAudit;
using PriraTor.WebApps.Administration.API.Requests.UserAudit;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Logs;

/// <summary>
/// Only callers meeting the "administrator" policy reach this controller; the NorvetraPermission
/// attribute on the action adds a per-feature check on top.
/// </summary>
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
    /// Returns a list of user audit logs based on a supplied filter
    /// </summary>
    /// <param name="filter"></param>
    /// <param name="take"></param>
    /// <param name="pageNumber"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    [HttpGet, Route("")]
    [NorvetraPermission("logs", "logs.users", ControlType.GridViewCustom)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetUserAuditLogResponse),
        Description = "Successfully listed user login logs")]
    public async Task<IActionResult> GetUserLogs([FromQuery] GetUserAuditLogFilter filter, int take = 50,
        int pageNumber = 1, CancellationToken cancellationToken = default)
    {
        // take and pageNumber pass through unchecked, so zero, negative or very large values reach
        // the request handler as given; with the defaults, the first call returns rows 1 to 50.
        var result = await _mediator.Send(new GetUserAuditLogsRequest(filter, take, pageNumber), cancellationToken);

        return Ok(result);
    }
}
