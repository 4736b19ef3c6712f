/*
 * Answers whether a page may submit for a given action. The action builds an AuthorisedToSubmit
 * request from the route pageId and the actionId query value, sends it through MediatR, and turns
 * the handler's Error flag into the status code.
 */
using PriraTor.WebApps.App.Indexing.API.Requests;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System.Net;
using PriraTor.WebApps.Filters;
using PriraTor.WebApps.License.Filters;

namespace PriraTor.WebApps.App.Indexing.API.Controllers
{
    [PageEnabledFilter]
    [LicensedApi("RIA")]
    [Route("api/pages")]
    public class IndexingPagesController : Controller
    {
        private readonly IMediator _mediator;
        
        public IndexingPagesController(IMediator mediator)
        {
            _mediator = mediator;
        }

        /// <summary>
        /// Returns whether the given page authorised to submit
        /// </summary>
        [HttpGet("{pageId}/authorisedToSubmit")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Authorised to submit for this page")]
        public async Task<IActionResult> AuthorisedToSubmit(string pageId, [FromQuery] Guid actionId, CancellationToken cancellationToken)
        {
            // A missing or unparsable actionId query value binds as Guid.Empty rather than
            // stopping the request.
            var request = new AuthorisedToSubmit(pageId, actionId);
            var result = await _mediator.Send(request, cancellationToken);

            // When Error is true the response is 401, otherwise 200; the same result object is the
            // body either way.
            return result.Error ? Unauthorized(result) : Ok(result);
        }
    }
}
