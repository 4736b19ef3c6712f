/*
 * Exposes administrator-only endpoints to read, update and create dashboard page configurations by
 * sending MediatR requests through the injected IMediator. Update and create write first and then
 * read the page back by the body's Id, so callers receive the stored version. Create differs from
 * the others because it checks the handler's result and stops before the read when that result
 * reports failure.
 */
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Apps.Dashboard;
using PriraTor.WebApps.Administration.API.Requests.Apps.Dashboard;
using PriraTor.WebApps.Domain;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Controllers.Apps
{
    [Route("api/administration/apps/dashboard")]
    [Authorize(Policy = "administrator")]
    [NorvetraPermission("apppages", "apppages.pages")]
    public class AdministrationAppsDashboardController : Controller
    {
        private readonly IMediator _mediator;

        public AdministrationAppsDashboardController( IMediator mediator )
        {
            _mediator = mediator;
        }

        [HttpGet]
        [Route("page/{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(DashboardPage), Description = "Successfully retrieved page configuration")]
        public async Task<IActionResult> GetPage( string id, CancellationToken cancellationToken = default )
        {
            var page = await _mediator.Send( new GetDashboardPageRequest( id ), cancellationToken );

            return Ok( page );
        }

        [HttpPut]
        [Route("page/{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(DashboardPage), Description = "Successfully updated page configuration")]
        public async Task<IActionResult> UpdatePage(string id, [FromBody] DashboardPage page, CancellationToken cancellationToken = default )
        {
            await _mediator.Send( new UpdateDashboardPageRequest( id, page ), cancellationToken );
            // This read runs only after the update has completed, and it looks the page up by
            // page.Id rather than by the route id.
            var newPage = await _mediator.Send( new GetDashboardPageRequest( page.Id ), cancellationToken );

            return Ok( newPage );
        }

        [HttpPost]
        [Route("page")]
        [NorvetraPermission("apppages", "apppages.pages.create")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(DashboardPage), Description = "Successfully created page with configuration")]
        [SwaggerResponse( HttpStatusCode.BadRequest, typeof( IList<DomainError> ) )]
        public async Task<IActionResult> CreatePage([FromBody] DashboardPage page, CancellationToken cancellationToken = default )
        {
            var result = await _mediator.Send( new CreateDashboardPageRequest( page ), cancellationToken );

            // On failure, ToActionResult converts the result and it is returned without the read.
            // The declared response for this case is 400 with a list of DomainError.
            if ( result.NotSuccessful )
            {
                return result.ToActionResult();
            }

            // This line is reached only after a successful create result.
            var newPage = await _mediator.Send( new GetDashboardPageRequest( page.Id ), cancellationToken );

            return Ok( newPage );
        }
    }
}
