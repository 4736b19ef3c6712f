/*
 * Administrator endpoints that read, update and create monitor pages by sending request objects
 * through MediatR. Update and create both write first and then read the page back using the Id
 * carried in the posted body. Only the update endpoint turns exceptions into 400 responses, while
 * read and create let them propagate.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Apps.Monitoring;
using PriraTor.WebApps.Administration.API.Requests.Apps.Monitoring;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Apps
{
    [Route("api/administration/apps/monitor")]
    [Authorize(Policy="administrator")]
    [NorvetraPermission("apppages", "apppages.pages")]
    public class AdministrationAppsMonitoringController : Controller
    {
        private readonly IMediator _mediator;

        public AdministrationAppsMonitoringController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpGet]
        [Route("page/{id}", Name = "GetMonitorPageConfiguration")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(MonitorPage), Description = "Found page, and settings")]
        public async Task<IActionResult> GetPage(string id, CancellationToken cancellationToken)
        {
            var page = await _mediator.Send(new GetMonitorPage(id), cancellationToken);
            return Ok(page);
        }

        [HttpPut]
        [Route("page/{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(MonitorPage), Description = "Updating page settings")]
        public async Task<IActionResult> UpdatePage(string id, [FromBody]MonitorPage page, CancellationToken cancellationToken)
        {
            // Any exception from either send becomes a 400 carrying only the exception message,
            // including an OperationCanceledException. This also covers the read-back, so a
            // failure after a successful update still reports 400 even though the change is
            // stored.
            try
            {
                await _mediator.Send(new UpdateMonitorPage(id, page), cancellationToken);
                var result = await _mediator.Send(new GetMonitorPage(page.Id), cancellationToken);
                return Ok(result);
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        [HttpPost]
        [Route("page")]
        [NorvetraPermission("apppages", "apppages.pages.create")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(MonitorPage), Description = "Created page, and returns Id")]
        public async Task<IActionResult> CreatePage([FromBody]MonitorPage page, CancellationToken cancellationToken)
        {
            // The create handler's result is discarded, and the read below relies on page.Id from
            // the body. The indexing and quick-link controllers instead read back by the id their
            // handler returns.
            await _mediator.Send(new CreateMonitorPage(page), cancellationToken);

            var newPage = await _mediator.Send(new GetMonitorPage(page.Id), cancellationToken);
            return Ok(newPage);
        }
    }
}
