/*
 * Exposes HTTP endpoints for inspecting and steering indexing preprocessing and processing jobs.
 * Almost every action turns its route, query and body values into a request object and sends it
 * through MediatR. It answers 200, with the handler's result as the body where one is returned,
 * and never inspects that result. The log endpoints buffer the log into a byte array and return it
 * as text/plain. The preprocessing job log is read straight from the repository instead of through
 * MediatR. All actions share the class-level page, license and authorization filters.
 */
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Models.Processing;
using PriraTor.WebApps.App.Indexing.API.Requests.Processing;
using PriraTor.WebApps.Filters;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.License.Filters;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;

namespace PriraTor.WebApps.App.Indexing.API.Controllers;

[PageEnabledFilter]
[LicensedApi("RIA")]
[Authorize]
[Route("api/processing")]
public class IndexingProcessingController : Controller
{
    /// <summary>
    /// Dispatches every request except the preprocessing job log read.
    /// </summary>
    private readonly IMediator _mediator;
    /// <summary>
    /// Read only by PreProcessingJobDetails, which fetches the log synchronously without going
    /// through MediatR.
    /// </summary>
    private readonly IPreProcessingRepository _jobRepository;

    public IndexingProcessingController(IMediator mediator, IPreProcessingRepository jobRepository)
    {
        _mediator = mediator;
        _jobRepository = jobRepository;
    }

    /// <summary>
    /// Retrieves a list of pre-processed jobs for a given queue
    /// </summary>
    [HttpPost("queues/{queueId}/preprocessing")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(PreProcessingSummaryResponse), Description = "")]
    public async Task<IActionResult> GetPreProcessingSummary(Guid queueId, Guid? preProcessorId = null,
        int page = 1, int pageSize = 50, [FromBody] PreProcessingSummaryRequestFilter? filter = null)
    {
        // Paging defaults to page 1 with 50 rows and is passed on unchecked, so values such as
        // page 0 or a huge pageSize are left to the handler. The filter comes from the JSON body
        // and stays null when no body is sent.
        var result = await _mediator.Send(new PreProcessingSummaryRequest(queueId) { PreProcessorId = preProcessorId, Page = page, PageSize = pageSize, Filter = filter });
        return Ok(result);
    }

    /// <summary>
    /// Retrieves a list of processing for a given queue
    /// </summary>
    [HttpPost("queues/{queueId}/processing")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ProcessingSummaryResponse), Description = "")]
    public async Task<IActionResult> GetProcessingSummary(Guid queueId, Guid? processorId = null, int page = 1, int pageSize = 50, [FromBody] ProcessingSummaryRequestFilter? filter = null)
    {
        // Same shape as the preprocessing summary: an optional processor id narrows the queue's
        // jobs, paging defaults to 1 and 50, and a missing body leaves the filter null.
        var result = await _mediator.Send(new ProcessingSummaryRequest(queueId) { ProcessorId = processorId, Page = page, PageSize = pageSize, Filter = filter });
        return Ok(result);
    }

    /// <summary>
    /// Retrieves a list of job processing for a given item
    /// </summary>
    [HttpPost("item/{itemId}/processing")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ProcessingSummaryResponse), Description = "")]
    public async Task<IActionResult> GetItemProcessingSummary(Guid itemId, int page = 1, int pageSize = 50)
    {
        // Item-level lookups take only paging; there is no filter body even though the verb is
        // POST.
        var result = await _mediator.Send(new ItemProcessingSummaryRequest(itemId) { Page = page, PageSize = pageSize });
        return Ok(result);
    }

    /// <summary>
    /// Retrieves a list of job pre-processed for a given item
    /// </summary>
    [HttpPost("item/{itemId}/preprocessing")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(PreProcessingSummaryResponse), Description = "")]
    public async Task<IActionResult> GetItemPreProcessingSummary(Guid itemId, int page = 1, int pageSize = 50)
    {
        // Mirrors the item processing summary for preprocessing jobs, with the same defaults of
        // page 1 and 50 rows.
        var result = await _mediator.Send(new ItemPreProcessingSummaryRequest(itemId) { Page = page, PageSize = pageSize });
        return Ok(result);
    }

    /// <summary>
    /// Bulk actions a list of preprocessing jobs.
    /// </summary>
    [HttpPost("preProcessing/jobs/bulkAction")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Bulk actions a list of preprocessors")]
    public async Task<IActionResult> BulkActionPreProcessors([FromBody] BulkActionPreProcessorsModel preProcessors)
    {
        // The whole model goes to the handler, which decides what happens to each job. No
        // cancellation token is forwarded, so a client disconnect is not signalled through this
        // call. The client gets an empty 200 once the handler returns.
        await _mediator.Send(new BulkActionPreProcessorsRequest(preProcessors));
        return Ok();
    }

    /// <summary>
    /// Bulk actions a list of processing jobs.
    /// </summary>
    [HttpPost("processing/jobs/bulkAction")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Bulk actions a list of processors")]
    public async Task<IActionResult> BulkActionProcessors([FromBody] BulkActionProcessorsModel processors)
    {
        // Same flow as the preprocessing bulk action: no cancellation token, and an empty 200 once
        // the handler returns.
        await _mediator.Send(new BulkActionProcessorsRequest(processors));
        return Ok();
    }

    /// <summary>
    /// Pulls log file for preprocessing job
    /// </summary>
    [HttpGet("preProcessing/jobs/{jobId}")]
    public IActionResult PreProcessingJobDetails(Guid jobId)
    {
        // Both streams are disposed when the method exits, so the log must be copied into a byte
        // array before the result is built.
        using var stream = _jobRepository.GetLog(jobId, true);
        using var memStream = new MemoryStream();
        stream.CopyTo(memStream);
        memStream.Position = 0;

        // The response writes this array copy, which stays valid after both streams are disposed.
        return new FileContentResult(memStream.ToArray(), "text/plain");
    }

    /// <summary>
    /// Views the log stream for a processing job
    /// </summary>
    [HttpGet("processing/jobs/{jobId}")]
    public async Task<IActionResult> ProcessingJobDetails(Guid jobId, CancellationToken cancellationToken = default)
    {
        // The handler returns the log as a stream; the using disposes that stream after ToArray
        // has copied its bytes.
        var result = await _mediator.Send(new GetProcessorJobLogRequest(jobId), cancellationToken);
        using var memStr = result.Stream;

        return new FileContentResult(memStr.ToArray(), "text/plain");
    }

    /// <summary>
    /// Cancels a preProcessing job
    /// </summary>
    [HttpPost("preProcessing/processors/{processorId}/cancel", Name = "CancelPreProcessor")]
    public async Task<IActionResult> CancelPreProcessor(Guid processorId, CancellationToken cancellationToken)
    {
        // The status is 200 whenever the handler returns without throwing, so any outcome it
        // reports appears only in the body. The route Name lets links to this action be generated
        // as CancelPreProcessor.
        var result = await _mediator.Send(new CancelPreProcessorRequest(processorId), cancellationToken);
        return Ok(result);
    }

    /// <summary>
    /// Rerun a preProcessing job
    /// </summary>
    [HttpPost("preProcessing/processors/{processorId}/retry", Name = "RetryPreProcessor")]
    public async Task<IActionResult> RetryPreProcessor(Guid processorId, CancellationToken cancellationToken)
    {
        // Also a named route, RetryPreProcessor, for link generation; as with cancel, the
        // handler's result is the 200 body.
        var result = await _mediator.Send(new RetryPreProcessorRequest(processorId), cancellationToken);
        return Ok(result);
    }

    /// <summary>
    /// Cancels a processing job
    /// </summary>
    [HttpPost("processors/{processorId}/cancel")]
    public async Task<IActionResult> CancelProcessor(Guid processorId, CancellationToken cancellationToken)
    {
        // Processor actions sit under processors/ while preprocessor ones sit under
        // preProcessing/processors/, so the two kinds of id never share a route.
        var result = await _mediator.Send(new CancelProcessorRequest(processorId), cancellationToken);
        return Ok(result);
    }

    /// <summary>
    /// Fails a processing job
    /// </summary>
    [HttpPost("processors/{processorId}/fail")]
    public async Task<IActionResult> FailProcessor(Guid processorId, CancellationToken cancellationToken)
    {
        // Fail exists only for processors; the preprocessor side offers skip instead, matching the
        // two bulk action enums.
        var result = await _mediator.Send(new FailProcessorRequest(processorId), cancellationToken);
        return Ok(result);
    }

    /// <summary>
    /// Rerun a processing job
    /// </summary>
    [HttpPost("processors/{processorId}/retry")]
    public async Task<IActionResult> RetryProcessor(Guid processorId, CancellationToken cancellationToken)
    {
        // As with the other single-job actions, the handler's result is returned unchanged as the
        // 200 body.
        var result = await _mediator.Send(new RetryProcessorRequest(processorId), cancellationToken);
        return Ok(result);
    }

    /// <summary>
    /// Skip a preprocessing job
    /// </summary>
    [HttpPost("preProcessing/processors/{processorId}/skip")]
    public async Task<IActionResult> SkipPreProcessor(Guid processorId, CancellationToken cancellationToken)
    {
        // Skip is available only for preprocessors; the result passes through as the 200 body.
        var result = await _mediator.Send(new SkipPreProcessorRequest(processorId), cancellationToken);
        return Ok(result);
    }

    /// <summary>
    /// Allows the preProcessor job detail file to be viewed
    /// </summary>
    [HttpGet("preProcessing/processor/{processorId}/log")]
    public async Task<IActionResult> ViewPreProcessorLog(Guid processorId, CancellationToken cancellationToken)
    {
        // Here the handler's result object is itself disposable, and it is disposed after its
        // stream's bytes are copied into the response array.
        using var result = await _mediator.Send(new ViewPreProcessorLogRequest(processorId), cancellationToken);

        return new FileContentResult(result.Stream.ToArray(), "text/plain");
    }

    /// <summary>
    /// Allows the processor job detail file to be viewed
    /// </summary>
    [HttpGet("processors/{processorId}/log")]
    public async Task<IActionResult> ViewProcessorLog(Guid processorId, CancellationToken cancellationToken)
    {
        // Same as the preprocessor log, but keyed by processor id; ProcessingJobDetails reads a
        // log by job id instead.
        using var result = await _mediator.Send(new ViewProcessorLogRequest(processorId), cancellationToken);

        return new FileContentResult(result.Stream.ToArray(), "text/plain");
    }
}
