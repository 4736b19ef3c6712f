/*
 * Exposes one administrator-only GET endpoint that lists email logs. Query-string filter and
 * paging values are wrapped in a GetEmailLogsRequest and sent through MediatR, and whatever the
 * handler returns is sent back as 200 OK.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.EmailLogs;
using PriraTor.WebApps.Administration.API.Requests.EmailLogs;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Net;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Logs;

[Authorize(Policy = "administrator")]
[Route("api/administration/logs/emails")]
public class AdministrationEmailLogController : Controller
{
    private readonly IMediator _mediator;

    public AdministrationEmailLogController(IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// Listing of email logs
    /// </summary>
    /// <returns>Email logs that match filter</returns>
    [HttpGet]
    [Route("")]
    [NorvetraPermission("logs", "logs.emails", AccessLevel.Write, null, null)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetEmailLogsResponse), Description = "Successfully listed email logs")]
    public async Task<IActionResult> GetEmailLogs([FromQuery] GetEmailLogsFilter filter, int take = 50, int pageNumber = 1, CancellationToken cancellationToken = default)
    {
        // take defaults to 50 and pageNumber to 1 when the query string omits them; any range
        // checks are left to the request handler.
        var response = await _mediator.Send(new GetEmailLogsRequest(filter, take, pageNumber), cancellationToken);
        return Ok(response);
    }
}
