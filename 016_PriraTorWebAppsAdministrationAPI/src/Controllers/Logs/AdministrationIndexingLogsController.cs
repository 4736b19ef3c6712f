/*
 * Serves administrator-only read endpoints for indexing import logs, each forwarding its query
 * values as a MediatR request and returning the handler's result. Each endpoint narrows the
 * previous one by adding a key: pages takes nothing, page/imports takes a pageId, page/import/logs
 * adds an importId, and page/import/log adds a logName and streams that one file back. The
 * class-level permission attribute applies to every action.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Logs;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.API.Requests.Logs;
using PriraTor.WebApps.Administration.API.Requests.Logs.Indexing;
using PriraTor.WebApps.Seedwork.API.Mime;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Net;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Logs;

[Authorize(Policy = "administrator")]
[Route("api/administration/logs/indexing")]
[NorvetraPermission("logs", "logs.indexing", AccessLevel.Deny, null, null)]
public class AdministrationIndexingLogsController : Controller
{
    private readonly IMediator _mediator;
    private readonly IMimeMappingService _mimeMap;

    public AdministrationIndexingLogsController(IMediator mediator, IMimeMappingService mimeMap)
    {
        _mediator = mediator;
        _mimeMap = mimeMap;
    }

    [HttpGet]
    [Route("page/import/logs")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(IEnumerable<LogModel>))]
    public async Task<IActionResult> GetLogs(string pageId, Guid importId, CancellationToken cancellationToken = default)
    {
        var response = await _mediator.Send(new GetIndexingImportLogsRequest(pageId, importId), cancellationToken);
        return Ok(response);
    }

    [HttpGet]
    [Route("page/import/log")]
    public async Task<IActionResult> GetLog(string pageId, Guid importId, string logName, CancellationToken cancellationToken = default)
    {
        // Declared outside the try so the catch can reach it; if the send itself throws it is
        // still null, so nothing is disposed on that path.
        GetLogFileResponse? response = null;
        try
        {
            response = await _mediator.Send(new GetIndexingImportLogRequest(pageId, importId, logName), cancellationToken);

            // The content type comes from mapping the log's name, and the same name becomes the
            // download file name. The response is not disposed on this path because the returned
            // file result still has to write response.Log.
            return File(response.Log, _mimeMap.Map(response.Name), response.Name);
        }
        catch
        {
            response?.Dispose();
            throw;
        }
    }

    [HttpGet]
    [Route("pages")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(IEnumerable<AppPageModel>))]
    public async Task<IActionResult> GetPages(CancellationToken cancellationToken = default)
    {
        var response = await _mediator.Send(new GetIndexingLogPagesRequest(), cancellationToken);
        return Ok(response);
    }

    [HttpGet]
    [Route("page/imports")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(IEnumerable<ImportLogInfoModel>))]
    public async Task<IActionResult> GetImports(string pageId, CancellationToken cancellationToken = default)
    {
        var response = await _mediator.Send(new GetIndexingImportsRequest(pageId), cancellationToken);
        return Ok(response);
    }
}
