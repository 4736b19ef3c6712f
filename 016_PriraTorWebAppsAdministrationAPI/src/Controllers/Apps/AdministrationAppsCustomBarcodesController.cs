/*
 * Exposes administrator-only endpoints to read, update and create custom barcode page
 * configurations. Every action sends MediatR requests through the injected IMediator. Update and
 * create first send the write request and then a separate read request, so the response shows the
 * page as stored rather than echoing the submitted body.
 */
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Apps.CustomBarcodes;
using PriraTor.WebApps.Administration.API.Requests.Apps.CustomBarcodes;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Controllers.Apps
{
    [Route("api/administration/apps/customBarcodes")]
    [Authorize(Policy = "administrator")]
    [NorvetraPermission("apppages", "apppages.pages")]
    public class AdministrationAppsCustomBarcodesController : Controller
    {
        private readonly IMediator _mediator;

        public AdministrationAppsCustomBarcodesController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpGet]
        [Route("page/{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CustomBarcodesPage), Description = "Successfully retrieved page configuration")]
        public async Task<IActionResult> GetPage(string id, CancellationToken cancellationToken)
        {
            var page = await _mediator.Send(new GetCustomBarcodesPageRequest(id), cancellationToken);

            return Ok(page);
        }

        [HttpPut]
        [Route("page/{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CustomBarcodesPage), Description = "Successfully updated page configuration")]
        public async Task<IActionResult> UpdatePage(string id, [FromBody] CustomBarcodesPage page, CancellationToken cancellationToken)
        {
            await _mediator.Send(new UpdateCustomBarcodesPageRequest(id, page), cancellationToken);
            // The re-read uses page.Id from the body, not the route id, so the returned page is
            // the one whose Id the body carries.
            var newPage = await _mediator.Send(new GetCustomBarcodesPageRequest(page.Id), cancellationToken);

            return Ok(newPage);
        }

        [HttpPost]
        [Route("page")]
        [NorvetraPermission("apppages", "apppages.pages.create")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CustomBarcodesPage), Description = "Successfully created page with configuration")]
        public async Task<IActionResult> CreatePage([FromBody] CustomBarcodesPage page, CancellationToken cancellationToken)
        {
            await _mediator.Send(new CreateCustomBarcodesPageRequest(page), cancellationToken);
            // The read must follow the create, because it loads the newly stored page by the
            // submitted body's Id. For example, a body with Id "x" yields the stored page "x".
            var newPage = await _mediator.Send(new GetCustomBarcodesPageRequest(page.Id), cancellationToken);

            return Ok(newPage);
        }

    }
}
