/*
 * Administrator endpoints for the two indexing stages, pre-processing and processing. They cover
 * paged and filtered summaries, job log downloads, bulk actions, and per-processor cancel, retry,
 * fail or skip. Each action adds a NorvetraPermission check, keyed by stage, on top of the
 * administrator policy. It then sends one MediatR request and returns either its result or an
 * empty 200. The actions share no state beyond the mediator.
 */
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Indexing;
using PriraTor.WebApps.Administration.API.Models.Indexing.PreProcessor;
using PriraTor.WebApps.Administration.API.Models.Indexing.Processor;
using PriraTor.WebApps.Administration.API.Requests.Indexing;
using PriraTor.WebApps.Administration.API.Requests.Management.Indexing;
using PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Actions;

namespace PriraTor.WebApps.Administration.API.Controllers.Management.Indexing;

/// <summary>
/// Pre-processing actions carry the adminActions.indexingManagement.preProcessing key with 1, and
/// processing actions carry the adminActions.indexingManagement.processing key with 2. A new action
/// should copy the attribute of its own stage.
/// </summary>
[Authorize(Policy = "administrator")]
[Route("api/administration/indexingManagement")]
public class AdministrationIndexingManagementController : Controller
{
    private readonly IMediator _mediator;

    public AdministrationIndexingManagementController(IMediator mediator)
    {
        _mediator = mediator;
    }


    /// <summary>
    /// This read is a POST so that the filter can travel in the body. page and pageSize are bound
    /// from the query, and pageSize is 50 when omitted.
    /// </summary>
    [HttpPost]
    [Route("preprocessing")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetPreProcessorListResponse))]
    [NorvetraPermission(
        "adminActions",
        "adminActions.indexingManagement.preProcessing",
        1
    )]
    public async Task<IActionResult> GetPreProcessingSummary(int page, [FromBody] GetPreProcessorListFilter filter,
        int pageSize = 50)
    {
        // page and pageSize are passed on without bounds checks here, so values such as page 0 or
        // a negative size reach the handler unchanged.
        var result = await _mediator.Send(new GetPreProcessorListRequest
        {
            Page = page,
            PageSize = pageSize,
            Filter = filter
        });
        return Ok(result);
    }


    [HttpPost]
    [Route("processing")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetProcessorListResponse))]
    [NorvetraPermission(
        "adminActions",
        "adminActions.indexingManagement.processing",
        2
    )]
    public async Task<IActionResult> GetProcessingSummary(int page, [FromBody] GetProcessorListFilter filter,
        int pageSize = 50)
    {
        // This has the same shape as the pre-processing summary, but it uses the processor filter
        // and list request types and the processing permission.
        var result = await _mediator.Send(new GetProcessorListRequest
        {
            Page = page,
            PageSize = pageSize,
            Filter = filter
        });
        return Ok(result);
    }


    [HttpGet]
    [Route("processing/jobs/{jobId}")]
    [NorvetraPermission(
        "adminActions",
        "adminActions.indexingManagement.processing",
        2
    )]
    public async Task<IActionResult> ProcessingJobDetails(Guid jobId,
        CancellationToken cancellationToken = default)
    {
        var result = await _mediator.Send(new GetProcessorJobLogRequest(jobId), cancellationToken);
        // The download name uses result.JobId from the handler rather than the route's jobId,
        // giving job-<that id>.log.
        return File(result.Data, "text/plain", $"job-{result.JobId}.log");
    }


    [HttpGet]
    [Route("preprocessing/jobs/{jobId}")]
    [NorvetraPermission(
        "adminActions",
        "adminActions.indexingManagement.preProcessing",
        1
    )]
    public async Task<IActionResult> PreProcessingJobDetails(Guid jobId,
        CancellationToken cancellationToken = default)
    {
        var result = await _mediator.Send(new GetPreProcessorJobLogRequest(jobId), cancellationToken);
        // This mirrors ProcessingJobDetails, but it fetches the pre-processor job log under the
        // pre-processing permission.
        return File(result.Data, "text/plain", $"job-{result.JobId}.log");
    }


    #region Jobs

    [HttpPost]
    [Route("preProcessing/jobs/bulkAction")]
    [NorvetraPermission(
        "adminActions",
        "adminActions.indexingManagement.preProcessing",
        1
    )]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Bulk actions a list of preprocessors")]
    public async Task<IActionResult> BulkActionPreProcessors([FromBody] AdminBulkActionPreProcessorsModel preProcessors)
    {
        // The bulk model goes to the handler as received. No outcome is returned, so the empty 200
        // only means the handler finished without throwing.
        await _mediator.Send(new BulkActionPreProcessorsRequest(preProcessors));
        return Ok();
    }

    [HttpPost]
    [Route("processing/jobs/bulkAction")]
    [NorvetraPermission(
        "adminActions",
        "adminActions.indexingManagement.processing",
        2
    )]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Bulk actions a list of processors")]
    public async Task<IActionResult> BulkActionProcessors([FromBody] AdminBulkActionProcessorsModel processors)
    {
        // This is the processing-stage counterpart of the pre-processor bulk action and has the
        // same empty-200 reply.
        await _mediator.Send(new BulkActionProcessorsRequest(processors));
        return Ok();
    }

    #endregion


    #region Pre Processors

    /// <summary>
    /// Route segments here use preProcessing while the summary routes use preprocessing. ASP.NET
    /// Core route matching ignores case, so both spellings reach their actions.
    /// </summary>
    [HttpPost]
    [Route("preProcessing/processors/{processorId}/cancel")]
    [NorvetraPermission(
        "adminActions",
        "adminActions.indexingManagement.preProcessing",
        1
    )]
    public async Task<IActionResult> CancelPreProcessor(Guid processorId, CancellationToken cancellationToken)
    {
        // Unlike the bulk actions, the per-processor actions return the handler's result as the
        // 200 body.
        var result = await _mediator.Send(new CancelPreProcessorRequest(processorId), cancellationToken);
        return Ok(result);
    }

    [HttpPost]
    [Route("preProcessing/processors/{processorId}/retry")]
    [NorvetraPermission(
        "adminActions",
        "adminActions.indexingManagement.preProcessing",
        1
    )]
    public async Task<IActionResult> RetryPreProcessor(Guid processorId, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new RetryPreProcessorRequest(processorId), cancellationToken);
        return Ok(result);
    }

    /// <summary>
    /// Processing-stage processor actions sit under processors/ with no processing/ prefix, while
    /// pre-processor actions sit under preProcessing/processors/.
    /// </summary>
    [HttpPost]
    [Route("processors/{processorId}/cancel")]
    [NorvetraPermission(
        "adminActions",
        "adminActions.indexingManagement.processing",
        2
    )]
    public async Task<IActionResult> CancelProcessor(Guid processorId, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new CancelProcessorRequest(processorId), cancellationToken);
        return Ok(result);
    }

    /// <summary>
    /// In this controller, fail exists only for processing-stage processors and skip exists only
    /// for pre-processors.
    /// </summary>
    [HttpPost]
    [Route("processors/{processorId}/fail")]
    [NorvetraPermission(
        "adminActions",
        "adminActions.indexingManagement.processing",
        2
    )]
    public async Task<IActionResult> FailProcessor(Guid processorId, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new FailProcessorRequest(processorId), cancellationToken);
        return Ok(result);
    }

    [HttpPost]
    [Route("processors/{processorId}/retry")]
    [NorvetraPermission(
        "adminActions",
        "adminActions.indexingManagement.processing",
        2
    )]
    public async Task<IActionResult> RetryProcessor(Guid processorId, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new RetryProcessorRequest(processorId), cancellationToken);
        return Ok(result);
    }

    [HttpPost]
    [Route("preProcessing/processors/{processorId}/skip")]
    [NorvetraPermission(
        "adminActions",
        "adminActions.indexingManagement.preProcessing",
        1
    )]
    public async Task<IActionResult> SkipPreProcessor(Guid processorId, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new SkipPreProcessorRequest(processorId), cancellationToken);
        return Ok(result);
    }


    #endregion
}
