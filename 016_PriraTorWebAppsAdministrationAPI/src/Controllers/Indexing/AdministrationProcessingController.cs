using MediatR;
using PriraTor.WebApps.Administration.API.Models.Indexing.PreProcessor;
using PriraTor.WebApps.Administration.API.Requests.Indexing;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using System.Net;
using System.Threading;
using NSwag.Annotations;
using PriraTor.WebApps.Administration.API.Models.Indexing.Processor;
using PriraTor.WebApps.Administration.API.Models.Indexing;
using PriraTor.WebApps.Administration.API.Requests.Indexing.Actions;

namespace PriraTor.WebApps.Administration.API.Controllers.Indexing
{
    /// <summary>
    /// Every endpoint here requires the "administrator" authorization policy; an action cannot opt
    /// out without an explicit override.
    /// </summary>
    [Authorize(Policy = "administrator")]
    [Route("api/administration/processing")]
    public class AdministrationProcessingController : Controller
    {
        private readonly IMediator _mediator;

        public AdministrationProcessingController(IMediator mediator)
        {
            _mediator = mediator;
        }

        /// <summary>
        /// Listing uses POST so the filter can travel in the body; page and pageSize come from the
        /// query string, with pageSize defaulting to 50 when omitted.
        /// </summary>
        [HttpPost]
        [Route("preprocessing")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(GetPreProcessorListResponse), Description = "")]
        public async Task<IActionResult> GetPreProcessingSummary(int page, [FromBody] GetPreProcessorListFilter filter, int pageSize = 50)
        {
            var response = await _mediator.Send(new GetPreProcessorListRequest { Page = page, PageSize = pageSize, Filter = filter });

            return Ok(response);
        }

        [HttpPost]
        [Route("processing")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(GetProcessorListResponse), Description = "")]
        public async Task<IActionResult> GetProcessingSummary(int page, [FromBody]GetProcessorListFilter filter, int pageSize = 50)
        {
            var response = await _mediator.Send(new GetProcessorListRequest
            {
                Page = page,
                PageSize = pageSize,
                Filter = filter
            });

            return Ok(response);
        }

        /// <summary>
        /// Returns the job log as a plain-text download named after the job id in the response,
        /// such as "job-&lt;id&gt;.log", rather than as JSON.
        /// </summary>
        [HttpGet]
        [Route("processing/jobs/{jobId}")]
        public async Task<IActionResult> ProcessingJobDetails(Guid jobId, CancellationToken cancellationToken = default)
        {
            var response = await _mediator.Send(new GetProcessorJobLogRequest(jobId), cancellationToken);

            // The filename uses the JobId returned by the handler, not the route value, so it
            // reflects what was actually loaded.
            return File(response.Data, "text/plain", $"job-{response.JobId}.log");
        }

        [HttpGet]
        [Route("preprocessing/jobs/{jobId}")]
        public async Task<IActionResult> PreProcessingJobDetails(Guid jobId, CancellationToken cancellationToken = default)
        {
            GetJobLogResponse response = await _mediator.Send(new GetPreProcessorJobLogRequest(jobId), cancellationToken);

            return File(response.Data, "text/plain", $"job-{response.JobId}.log");
        }

        /// <summary>
        /// The action segment binds to AdminBulkPreProcessorAction, so only Cancel, Retry or Skip
        /// are meaningful here; the processor route allows only Cancel and Retry.
        /// </summary>
        [HttpPost]
        [Route("preProcessing/jobs/bulk/{action}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Bulk actions a list of preprocessors")]
        public async Task<IActionResult> BulkActionPreProcessors(AdminBulkPreProcessorAction action
            , [FromBody]AdminBulkActionPreProcessorsModel preProcessors)
        {
            // Unlike the single-item actions, the bulk endpoints take no cancellation token, so an
            // aborted request does not stop the handler.
            var response = await _mediator.Send(new BulkActionPreProcessorsRequest(preProcessors, action));

            return Ok(response);
        }

        [HttpPost]
        [Route("processing/jobs/bulk/{action}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Bulk actions a list of processors")]
        public async Task<IActionResult> BulkActionProcessors(AdminBulkProcessorAction action
            , [FromBody] AdminBulkActionProcessorsModel processors)
        {
            var response = await _mediator.Send(new BulkActionProcessorsRequest(processors, action));

            return Ok(response);
        }


        /// <summary>
        /// Pre-processor routes use the "preProcessing/processors" prefix, while processor routes
        /// sit directly under "processors"; clients must keep the two apart.
        /// </summary>
        [HttpPost]
        [Route("preProcessing/processors/{processorId}/cancel")]
        public async Task<IActionResult> CancelPreProcessor(Guid processorId, CancellationToken cancellationToken)
        {
            var response = await _mediator.Send(new CancelPreProcessorRequest(processorId), cancellationToken);
            return Ok(response);
        }

        [HttpPost]
        [Route("preProcessing/processors/{processorId}/retry")]
        public async Task<IActionResult> RetryPreProcessor(Guid processorId, CancellationToken cancellationToken)
        {
            var response = await _mediator.Send(new RetryPreProcessorRequest(processorId), cancellationToken);
            return Ok(response);
        }

        [HttpPost]
        [Route("processors/{processorId}/cancel")]
        public async Task<IActionResult> CancelProcessor(Guid processorId, CancellationToken cancellationToken)
        {
            var response = await _mediator.Send(new CancelProcessorRequest(processorId), cancellationToken);
            return Ok(response);
        }

        [HttpPost]
        [Route("processors/{processorId}/fail")]
        public async Task<IActionResult> FailProcessor(Guid processorId, CancellationToken cancellationToken)
        {
            var response = await _mediator.Send(new FailProcessorRequest(processorId), cancellationToken);
            return Ok(response);
        }

        [HttpPost]
        [Route("processors/{processorId}/retry")]
        public async Task<IActionResult> RetryProcessor(Guid processorId, CancellationToken cancellationToken)
        {
            var response = await _mediator.Send(new RetryProcessorRequest(processorId), cancellationToken);
            return Ok(response);
        }

        /// <summary>
        /// Skip exists only for pre-processors; processors offer fail instead.
        /// </summary>
        [HttpPost]
        [Route("preProcessing/processors/{processorId}/skip")]
        public async Task<IActionResult> SkipPreProcessor(Guid processorId, CancellationToken cancellationToken)
        {
            var response = await _mediator.Send(new SkipPreProcessorRequest(processorId), cancellationToken);
            return Ok(response);
        }
    }
}
