/*
 * Administrator endpoints that read, update and create quick-link pages. Each forwards a request
 * through MediatR, and after a write it answers with the page as read back. No exceptions are
 * caught here.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Apps.QuickLinks;
using PriraTor.WebApps.Administration.API.Requests.Apps.QuickLinks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Apps
{
    [Route("api/administration/apps/quickLinks")]
    [Authorize(Policy="administrator")]
    [NorvetraPermission("apppages", "apppages.pages")]
    public class AdministrationAppsQuickLinksController : Controller
    {
        private readonly IMediator _mediator;

        public AdministrationAppsQuickLinksController(IMediator mediator)
        {
            _mediator = mediator;
        }

        /// <summary>
        /// Unlike the indexing and monitoring GetPage routes, this one has no name, so it cannot be
        /// targeted by route name for URL generation.
        /// </summary>
        [HttpGet]
        [Route("page/{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(QuickLinkPage), Description = "Found page, and settings")]
        public async Task<IActionResult> GetPage(string id, CancellationToken cancellationToken)
        {
            var page = await _mediator.Send(new GetQuickLinkPage(id), cancellationToken);
            return Ok(page);
        }

        [HttpPut]
        [Route("page/{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(QuickLinkPage), Description = "Updating page settings")]
        public async Task<IActionResult> UpdatePage(string id, [FromBody]QuickLinkPage page, CancellationToken cancellationToken)
        {
            // The route id and the body both go into the update, but the read-back uses page.Id
            // from the body, so the response describes that page if the two ids differ.
            await _mediator.Send(new UpdateQuickLinkPage(id, page), cancellationToken);

            var result = await _mediator.Send(new GetQuickLinkPage(page.Id), cancellationToken);
            return Ok(result);
        }

        [HttpPost]
        [Route("page")]
        [NorvetraPermission("apppages", "apppages.pages.create")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(QuickLinkPage), Description = "Created page, and returns Id")]
        public async Task<IActionResult> CreatePage([FromBody]QuickLinkPage page, CancellationToken cancellationToken)
        {
            // The value the create handler returns is the id used for the read-back, so the
            // response reflects what was stored rather than the posted body.
            var result = await _mediator.Send(new CreateQuickLinkPage(page), cancellationToken);

            var newPage = await _mediator.Send(new GetQuickLinkPage(result), cancellationToken);
            return Ok(newPage);
        }
    }
}
