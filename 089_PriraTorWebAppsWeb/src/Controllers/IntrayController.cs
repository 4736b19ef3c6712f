/*
 * Serves the intray page and three JSON endpoints for the signed-in user's personal, shared and
 * managed intrays. Each endpoint sends its own mediator request carrying the countOnly flag and
 * the request's cancellation token, and returns the response as 200 OK.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Web.Models.Intray;
using PriraTor.WebApps.Web.Requests.Intray;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Web.Controllers
{
    [Route("intray")]
    [Authorize]
    [ApiController]
    public class IntrayController : Controller
    {
        private readonly IMediator _mediator;

        public IntrayController(IMediator mediator)
        {
            _mediator = mediator;
        }

        /// <summary>
        /// Returns the intray view with no model; the data is fetched through the endpoints below.
        /// </summary>
        public async Task<IActionResult> Index()
        {
            return base.View();
        }

        [HttpGet]
        [Route("personal")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(GetIntrayResponse), Description = "Gets the current user's personal intray")]
        public async Task<IActionResult> PersonalIntray(bool countOnly, CancellationToken ct)
        {
            // The cancellation token is forwarded, so an aborted request can stop the lookup.
            var response = await _mediator.Send(new GetPersonalIntrayRequest(countOnly), ct);
            return Ok(response);
        }

        [HttpGet]
        [Route("shared")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(GetIntrayResponse), Description = "Gets the current user's shared intrays")]
        public async Task<IActionResult> SharedIntray(bool countOnly, CancellationToken ct)
        {
            var response = await _mediator.Send(new GetSharedIntrayRequest(countOnly), ct);
            return Ok(response);
        }

        [HttpGet]
        [Route("manager")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(GetIntrayResponse), Description = "Gets the current user's managed intrays")]
        public async Task<IActionResult> ManagerIntray(bool countOnly, CancellationToken ct)
        {
            var response = await _mediator.Send(new GetManagerIntrayRequest(countOnly), ct);
            return Ok(response);
        }
    }
}
