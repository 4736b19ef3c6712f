/*
 * Serves the administrator API under api/administration/jobs for listing scheduled jobs and
 * triggering one to run. Both actions hand their work to MediatR requests. The listing returns the
 * handler's result, documented as Quartz job keys, while a trigger answers with an empty 200 once
 * its request has been handled.
 */
using System.Net;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using Microsoft.AspNetCore.Authorization;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using PriraTor.WebApps.Administration.API.Requests.Jobs;
using PriraTor.WebApps.Administration.API.Requests.Jobs.Handlers;
using PriraTor.WebApps.Seedwork.API.Mime;
using Quartz;

namespace PriraTor.WebApps.Administration.API.Controllers;

/// <summary>
/// Tagged with the jobManagement permission under "adminActions". The extra argument 4 is passed to
/// NorvetraPermission exactly as written.
/// </summary>
[Authorize(Policy = "administrator")]
[Route("api/administration/jobs")]
[NorvetraPermission("adminActions", "adminActions.jobManagement", 4)]
public class AdministrationJobsController : Controller
{
    private readonly IMediator _mediator;
    
    private readonly IMimeMappingService _mimeMap;

    public AdministrationJobsController(IMediator mediator, IMimeMappingService mimeMap)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// Gets the scheduled jobs
    /// </summary>
    [HttpGet]
    [Route("list")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(IEnumerable<JobKey>), Description = "Successfully listed jobs")]
    public async Task<IActionResult> GetJobs(CancellationToken cancellationToken = default)
    {
        var settings = await _mediator.Send(new GetJobsRequest(), cancellationToken);

        return Ok(settings);
    }
    
    /// <summary>
    /// Triggers a run on a job.
    /// </summary>
    [HttpPost]
    [Route("run")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(IEnumerable<Models.Logs.LogModel>), Description = "Successfully triggered run on job.")]
    public async Task<IActionResult> TriggerJob(string jobName, CancellationToken cancellationToken = default)
    {
        // jobName is bound from the query string and passed on unchanged, so matching it to a
        // scheduled job is left to the handler.
        var request = new TriggerJobRequest(jobName);

        // Any result is discarded and an empty 200 follows, so the client learns only that the
        // send did not throw.
        await _mediator.Send(request, cancellationToken);

        return Ok();
    }
}
