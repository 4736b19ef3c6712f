/*
 * Exposes the administration reporting API: managing report configurations, scheduling report
 * generation, listing, viewing, downloading and deleting generated reports, and getting or setting
 * the report service configuration. Every action requires the administrator policy and delegates
 * its work to a request sent through IMediator, returning the handler's result with 200 OK, or an
 * empty 200 where no result is used. Only the download action also uses IMimeMappingService, to
 * turn the report's file name into a content type. GenerateReport returns the Guid the schedule
 * handler yields, while the download, view and delete routes each take a report Guid.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Indexing;
using PriraTor.WebApps.Administration.API.Models.Reporting;
using PriraTor.WebApps.Administration.API.Models.Reporting.Configuration;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Administration.API.Requests.Reporting;
using PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NodaTime;
using NSwag.Annotations;
using MediatR;
using PriraTor.WebApps.Seedwork.API.Mime;
using PriraTor.WebApps.Seedwork.API.Swagger;

namespace PriraTor.WebApps.Administration.API.Controllers
{
    /// <summary>
    /// Same administrator policy as the authentication controller; NorvetraPermission is applied
    /// with reporting for both arguments.
    /// </summary>
    [Authorize(Policy = "administrator")]
    [Route("api/administration/reporting")]
    [NorvetraPermission("reporting", "reporting")]
    public class AdministrationReportingController: Controller
    {
        private readonly IMediator _mediator;
        /// <summary>
        /// Used only by DownloadReport, to derive the content type from the report's file name.
        /// </summary>
        private readonly IMimeMappingService _mimeMap;

        public AdministrationReportingController(IMediator mediator, IMimeMappingService mimeMap)
        {
            _mediator = mediator;
            _mimeMap = mimeMap;
        }

        /// <summary>
        /// The ria and dfa routes list indexing and forms report configurations respectively;
        /// separate handlers serve them, but both are documented with the same model type.
        /// </summary>
        [HttpGet]
        [Route("configurations/ria")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ReportConfigurationModel[]), Description = "Successfully retrieved reports")]
        public async Task<IActionResult> GetIndexingReportConfigurations(CancellationToken cancellationToken = default)
        {
            var response = await _mediator.Send(new GetIndexingReportConfigurationsRequest(), cancellationToken);
            return Ok(response);
        }

        [HttpGet]
        [Route("configurations/dfa")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ReportConfigurationModel[]), Description = "Successfully retrieved reports")]
        public async Task<IActionResult> GetFormsReportConfigurations(CancellationToken cancellationToken = default)
        {
            var response = await _mediator.Send(new GetFormsReportConfigurationsRequest(), cancellationToken);
            return Ok(response);
        }

        /// <summary>
        /// Returns no body, so callers that need the stored configuration read it back through one
        /// of the list routes.
        /// </summary>
        [HttpPost]
        [Route("configurations")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully saved report")]
        public async Task<IActionResult> SaveReportConfiguration([FromBody] ReportConfigurationModel reportConfig,
            CancellationToken cancellationToken = default)
        {
            await _mediator.Send(new SaveReportConfigurationRequest(reportConfig), cancellationToken);
            return Ok();
        }

        /// <summary>
        /// The id comes from the route, bound as a Guid; the response is whatever the clone handler
        /// returns, documented as a configuration model.
        /// </summary>
        [HttpPost]
        [Route("configurations/clone/{reportConfigId}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ReportConfigurationModel), Description = "Successfully cloned report")]
        public async Task<IActionResult> CloneReportConfiguration(Guid reportConfigId, 
            CancellationToken cancellationToken = default)
        {
            var response = await _mediator.Send(new CloneReportConfigurationRequest(reportConfigId), cancellationToken);
            return Ok(response);
        }

        /// <summary>
        /// The route has no placeholder for reportConfigId, so MVC binds it from other request
        /// values such as the query string.
        /// </summary>
        [HttpDelete]
        [Route("configurations")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully deleted report")]
        public async Task<IActionResult> DeleteReportConfiguration(Guid reportConfigId,
            CancellationToken cancellationToken = default)
        {
            await _mediator.Send(new DeleteReportConfigurationRequest(reportConfigId), cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Takes configuration ids as a list of strings in the body and returns the handler's
        /// result, documented as a configuration array.
        /// </summary>
        [HttpPost]
        [Route("configurations/order")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ReportConfigurationModel[]), Description = "Successfully reordered reports")]
        public async Task<IActionResult> ReorderReportConfigurations([FromBody]List<string> reportConfigIds,
            CancellationToken cancellationToken = default)
        {
            var response = await _mediator.Send(new ReorderReportConfigurationsRequest(reportConfigIds), cancellationToken);
            return Ok(response);
        }

        /// <summary>
        /// Query parameters default to page 0 and 25 items; all three values are copied unchanged
        /// into the history request, so paging and sort rules belong to its handler.
        /// </summary>
        [HttpGet]
        [Route("generatedReports")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(GetReportHistoryResponse), Description = "Successfully saved report")]
        public async Task<IActionResult> GetGeneratedReports(int pageNumber = 0, int take = 25, string sort = "",
            CancellationToken cancellationToken = default)
        {
            var request = new GetReportHistoryRequest
            {
                Sort = sort,
                Take = take,
                PageNumber = pageNumber
            };

            var result = await _mediator.Send(request, cancellationToken);

            return Ok(result);
        }

        /// <summary>
        /// Returns the Guid produced by the schedule handler, documented as meaning generation was
        /// queued rather than finished.
        /// </summary>
        [HttpGet]
        [Route("generate/{reportConfigId}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Guid), Description = "Successfully queued report generation")]
        public async Task<IActionResult> GenerateReport(Guid reportConfigId, CancellationToken cancellationToken = default)
        {
            var reportId = await _mediator.Send(new ScheduleReportRequest(reportConfigId), cancellationToken);
            return Ok(reportId);
        }

        /// <summary>
        /// The response carries the report content plus a Name, used both as the download file name
        /// and, through the MIME map, as the source of the content type.
        /// </summary>
        [HttpGet]
        [Route("reports/{reportId}")]
        [FileResultContentType("application/octet-stream")]
        public async Task<IActionResult> DownloadReport(Guid reportId,
            CancellationToken cancellationToken = default)
        {
            // Declared outside the try so the catch block can reach it; it stays null if Send
            // itself throws, hence the null-conditional call below.
            DownloadReportResponse response = null;
            try
            {
                response = await _mediator.Send(new DownloadReportRequest(reportId), cancellationToken);
                // Stream is disposed by caller
                return File(
                    response.Report,
                    _mimeMap.Map(response.Name),
                    response.Name);
            }
            catch
            {
                // Disposal is needed only on failure: once File succeeds, the stream belongs to
                // the returned file result, which writes and disposes it; the bare throw keeps the
                // original exception and stack.
                response?.Dispose();
                throw;
            }
        }

        /// <summary>
        /// View routes return a serialized sheet instead of a file; ria and dfa use separate
        /// handlers with different sheet types.
        /// </summary>
        [HttpGet]
        [Route("reports/ria/{reportId}/view")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(IndexingReportSheet), Description = "Successfully saved report")]
        public async Task<IActionResult> ViewRiaReport(Guid reportId, CancellationToken cancellationToken = default)
        {
            var response = await _mediator.Send(new ViewIndexingReportRequest(reportId), cancellationToken);
            return Ok(response);
        }

        [HttpGet]
        [Route("reports/dfa/{reportId}/view")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(FormsReportSheet), Description = "Successfully saved report")]
        public async Task<IActionResult> ViewDfaReport(Guid reportId, CancellationToken cancellationToken = default)
        {
            var response = await _mediator.Send(new ViewFormsReportRequest(reportId), cancellationToken);
            return Ok(response);
        }

        /// <summary>
        /// Deletes a generated report, unlike DeleteReportConfiguration, which removes a
        /// configuration.
        /// </summary>
        [HttpDelete]
        [Route("reports/{reportId}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully deleted report")]
        public async Task<IActionResult> DeleteReport(Guid reportId, CancellationToken cancellationToken = default)
        {
            await _mediator.Send(new DeleteReportRequest(reportId), cancellationToken);
            return Ok();
        }

        [HttpGet]
        [Route("reports/actions")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ActionModel[]), Description = "Returned report actions")]
        public async Task<IActionResult> GetReportActions(CancellationToken cancellationToken = default)
        {
            var response = await _mediator.Send(new GetReportActionsRequest(), cancellationToken);
            return Ok(response);
        }

        /// <summary>
        /// Unlike the authentication controller's setters, this returns the set handler's own
        /// result without a follow-up read.
        /// </summary>
        [HttpPost]
        [Route("reports/system")]        
        [SwaggerResponse(HttpStatusCode.OK, typeof(ReportServiceConfiguration), Description = "Successfully saved report service configuration")]
        public async Task<IActionResult> SetReportServiceConfiguration([FromBody] ReportServiceConfiguration reportConfig, CancellationToken cancellationToken = default)
        {
            var response = await _mediator.Send(new SetReportServiceConfigRequest(reportConfig), cancellationToken);
            return Ok(response);
        }

        /// <summary>
        /// The route is given on HttpGet itself; it shares its path with the POST above, and the
        /// HTTP method picks the action.
        /// </summary>
        [HttpGet("reports/system")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ReportServiceConfiguration), Description = "Returned report service config")]
        public async Task<IActionResult> GetReportServiceConfiguration(CancellationToken cancellationToken = default)
        {
            var response = await _mediator.Send(new GetReportServiceConfigRequest(), cancellationToken);
            return Ok(response);
        }
    }
}
