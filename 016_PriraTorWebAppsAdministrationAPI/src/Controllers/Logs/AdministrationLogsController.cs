/*
 * Lets administrators inspect and tune this service's logging: list local log files, download one
 * by name, and read, set or reset the log verbosity. Each action forwards a MediatR request and
 * returns the handler's result. The three verbosity actions share the local/verbosity route and
 * differ only by HTTP method: GET reads the level, PUT sets it from the level query value, and
 * DELETE reverts to the default.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Logs;
using PriraTor.WebApps.Administration.API.Requests.Logs;
using PriraTor.WebApps.Seedwork.API.Mime;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System.Net;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Logs;

[Authorize(Policy = "administrator")]
[Route("api/administration/logs")]
[NorvetraPermission("logs", "logs", AccessLevel.Read, null, null)]
public class AdministrationLogsController : Controller
{
    private readonly IMediator _mediator;
    private readonly IMimeMappingService _mimeMap;

    public AdministrationLogsController(IMediator mediator, IMimeMappingService mimeMap)
    {
        _mediator = mediator;
        _mimeMap = mimeMap;
    }

    [HttpGet]
    [Route("local")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(IEnumerable<LogModel>), Description = "Successfully listed logs")]
    public async Task<IActionResult> GetLogs(CancellationToken cancellationToken = default)
    {
        var response = await _mediator.Send(new GetLocalLogsRequest(), cancellationToken);
        return Ok(response);
    }

    [HttpGet]
    [Route("local/log")]
    public async Task<IActionResult> GetLog([FromQuery][NotNull] string logName, CancellationToken cancellationToken = default)
    {
        // Kept outside the try so that a failure while building the file result disposes the
        // already obtained response before the exception is rethrown. On success the response is
        // passed on undisposed, because the file result still has to write it.
        GetLogFileResponse? response = null;
        try
        {
            response = await _mediator.Send(new GetLogFileRequest(logName), cancellationToken);

            return File(response.Log, _mimeMap.Map(response.Name), response.Name);
        }
        catch
        {
            response?.Dispose();
            throw;
        }
    }

    [HttpPut]
    [Route("local/verbosity")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully set response")]
    public async Task<IActionResult> SetVerbosity([FromQuery][NotNull] LogLevel level)
    {
        // Unlike the log file actions, the verbosity actions take no cancellation token and send
        // their requests without one.
        await _mediator.Send(new SetLogLevel(level));
        return Ok();
    }

    [HttpDelete]
    [Route("local/verbosity")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully reset response")]
    public async Task<IActionResult> UseDefaultVerbosity()
    {
        await _mediator.Send(new ResetLogLevel());
        return Ok();
    }

    [HttpGet]
    [Route("local/verbosity")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(LogLevel), Description = "Successfully obtained response")]
    public async Task<IActionResult> GetVerbosity()
    {
        var response = await _mediator.Send(new GetLogLevel());
        return Ok(response);
    }
}
