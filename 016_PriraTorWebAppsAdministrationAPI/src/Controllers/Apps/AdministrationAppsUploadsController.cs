/*
 * Exposes HTTP endpoints for reading, replacing and creating an uploads page configuration, gated
 * by the administrator policy and a permission attribute. Each action forwards its input to
 * MediatR as a request object. The write actions then send a second GetUploadsPage request, so the
 * response carries the stored state rather than the posted body.
 */
using System.Net;
using PriraTor.WebApps.Administration.API.Requests.Apps.Upload;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Apps.Uploads;

namespace PriraTor.WebApps.Administration.API.Controllers.Apps
{
    [Route("api/administration/apps/uploads")]
    [Authorize(Policy = "administrator")]
    [NorvetraPermission("apppages", "apppages.pages")]
    public class AdministrationAppsUploadsController : Controller
    {
        private readonly IMediator _mediator;

        public AdministrationAppsUploadsController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpGet]
        [Route("page/{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(UploadsPage), Description = "Successfully retrieved page configuration")]
        public async Task<IActionResult> GetPage(string id, CancellationToken cancellationToken)
        {
            var page = await _mediator.Send(new GetUploadsPage(id), cancellationToken);
            return Ok(page);
        }

        [HttpPut]
        [Route("page/{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(UploadsPage), Description = "Successfully updated page configuration")]
        public async Task<IActionResult> UpdatePage(string id, [FromBody]UploadsPage page, CancellationToken cancellationToken)
        {

            await _mediator.Send(new UpdateUploadsPage.Request(id, page), cancellationToken);

            // The read-back runs only after the update has completed, and it looks up page.Id from
            // the body rather than the route id.
            var updatedPage = await _mediator.Send(new GetUploadsPage(page.Id), cancellationToken);
            return Ok(updatedPage);
        }

        [HttpPost]
        [Route("page")]
        [NorvetraPermission("apppages", "apppages.pages.create")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(UploadsPage), Description = "Successfully created page with configuration")]
        public async Task<IActionResult> CreatePage([FromBody] UploadsPage page, CancellationToken cancellationToken)
        {
            await _mediator.Send(new CreateUploadsPage.Request(page), cancellationToken);

            // The newly created page is fetched by the caller-supplied page.Id, so the body must
            // carry the id it will be stored under.
            var updatedPage = await _mediator.Send(new GetUploadsPage(page.Id), cancellationToken);
            return Ok(updatedPage);
        }
    }
}
