using System.Diagnostics.CodeAnalysis;
using System.Net;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Logs;
using PriraTor.WebApps.Administration.API.Requests.Logs;
using PriraTor.WebApps.Seedwork.API.Mime;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers;

/// <summary>
/// Administration of logging.
/// </summary>
[Authorize(Policy = "administrator")]
[Route("api/administration/logs")]
[NorvetraPermission("logs", "logs", NorvetraPermissionMapMethod.ALL)]
public class AdministrationLogsController : Controller
{
    private readonly IMediator _mediator;
    private readonly IMimeMappingService _mimeMap;

    public AdministrationLogsController(IMediator mediator, IMimeMappingService mimeMap)
    {
        _mediator = mediator;
        _mimeMap = mimeMap;
    }

    /// <summary>
    /// Get all logs for this server
    /// </summary>
    /// <remarks>
    /// Gets all logs from this server in descending order.
    /// </remarks>
    /// <param name="cancellationToken"></param>
    /// <returns>Ok</returns>
    [HttpGet]
    [Route("local")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(IEnumerable<LogModel>), Description = "Successfully listed logs")]
    public async Task<IActionResult> GetLogs(
        CancellationToken cancellationToken = default)
    {
        // The request takes no arguments; which server's logs are listed is decided by the
        // handler.
        var request = new GetLocalLogsRequest();
            
        var result = await _mediator.Send(request, cancellationToken);

        return Ok(result);
    }

    /// <summary>Get logs for this server</summary>
    /// <remarks>
    /// Gets the logs from the log file name provided.
    /// </remarks>
    /// <param name="logName">Log name</param>
    /// <param name="cancellationToken"></param>
    [HttpGet]
    [Route("local/log")]
    public async Task<IActionResult> GetLog(
        [FromQuery] [NotNull] string logName,
        CancellationToken cancellationToken = default)
    {
        // Declared outside the try so the catch can dispose the response if building the file
        // result fails.
        GetLogFileResponse? response = null;
        try
        {
            var request = new GetLogFileRequest(logName);

            response = await _mediator.Send(request, cancellationToken);

            // The stream is handed to the file result, which disposes it after writing, so it must
            // not be disposed on success.
            return File(response.Log, _mimeMap.Map(response.Name), response.Name);
        }
        catch
        {
            // Null when the request itself threw, hence the conditional dispose; rethrow keeps the
            // original exception and stack.
            response?.Dispose();
            throw;
        }
    }
        
    /// <summary>Set log verbosity</summary>
    /// <remarks>
    /// Sets the log verbosity for all logs to the level provided.
    /// </remarks>
    /// <param name="level">The new log level</param>
    [HttpPut]
    [Route("local/verbosity")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully set response")]
    public async Task<IActionResult> SetVerbosity([FromQuery] [NotNull] LogLevel level)
    {
        // No cancellation token is passed, so the level change runs to completion even if the
        // client disconnects.
        await _mediator.Send(new SetLogLevel(level));

        return Ok();
    }
        
    /// <summary>Use default verbosity</summary>
    /// <remarks>
    /// Sets the log verbosity to the one defined in the configured default log format. 
    /// </remarks>
    [HttpDelete]
    [Route("local/verbosity")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully reset response")]
    public async Task<IActionResult> UseDefaultVerbosity()
    {
        // Restores the configured default level rather than any level set earlier through PUT.
        await _mediator.Send(new ResetLogLevel());

        return Ok();
    }
        
    /// <summary>Get verbosity</summary>
    /// <remarks>
    /// Gets the log verbosity set for a proc.
    /// </remarks>
    [HttpGet]
    [Route("local/verbosity")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(LogLevel), Description = "Successfully obtained response")]
    public async Task<IActionResult> GetVerbosity()
    {
        var response = await _mediator.Send(new GetLogLevel());

        return Ok(response);
    }
}
