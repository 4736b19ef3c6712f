/*
 * Exposes the signed-in forms endpoints under api/page/forms, covering saved sessions, page links
 * and details, the page list, form history and a token email. Each action builds a request object
 * and hands it to the injected MediatR mediator with the caller's cancellation token. It then
 * wraps whatever the handler returns in an HTTP result, and no action holds state of its own. The
 * class attributes require an authenticated user and run the page-enabled and DFA license filters.
 * EmailFormToken opts out of the authentication requirement with AllowAnonymous.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.App.Forms.API.Models.History;
using PriraTor.WebApps.App.Forms.API.Requests;
using PriraTor.WebApps.Filters;
using PriraTor.WebApps.License.Filters;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.App.Forms.API.Controllers
{
    /// <summary>
    /// The class-level Route is a prefix joined to each action's template, so GetSessionsForPage
    /// answers GET api/page/forms/{pageId}/saved. FormsManagementController shares this prefix, so
    /// new templates must not collide with its routes.
    /// </summary>
    [Authorize]
    [PageEnabledFilter]
    [LicensedApi("DFA")]
    [Route("api/page/forms")]
    public class FormsController : Controller
    {
        /// <summary>
        /// The mediator resolves the handler for each request type, and it is the only dependency,
        /// so this controller does nothing beyond building requests and shaping responses.
        /// </summary>
        private readonly IMediator _mediator;

        public FormsController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Models.FormSummary[]),
            Description = "List of saved sessions for the current page")]
        [Route("{pageId}/saved")]
        public async Task<IActionResult> GetSessionsForPage(string pageId, CancellationToken cancellationToken)
        {
            var forms = await _mediator.Send(new GetSavedFormsRequest(pageId), cancellationToken);

            return Ok(forms);
        }

        /// <summary>
        /// The route segment is named sessionId but the parameter is savedId. Since the names
        /// differ, FromRoute names the segment so the Guid is bound from the path.
        /// </summary>
        [HttpDelete]
        [SwaggerResponse(HttpStatusCode.NoContent, typeof(void), Description = "Removed saved form")]
        [Route("saved/{sessionId}")]
        public async Task<IActionResult> DeleteSession([FromRoute(Name = "sessionId")] Guid savedId, CancellationToken cancellationToken = default)
        {
            await _mediator.Send(new DeleteSavedFormRequest(savedId), cancellationToken);

            return NoContent();
        }

        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Models.Link[]), Description = "List of links for a form")]
        [Authorize]
        [Route("{pageId}/links")]
        public async Task<IActionResult> GetLinks(string pageId, CancellationToken cancellationToken)
        {
            // Unlike the saved-sessions lookup, this request carries the caller's principal
            // (User), so the handler receives the caller's identity along with the page id.
            var forms = await _mediator.Send(new GetPageLinks(pageId, User), cancellationToken);

            return Ok(forms);
        }

        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Models.FormsPage), Description = "Get a form page details")]
        [Authorize]
        [Route("{pageId}")]
        public async Task<IActionResult> GetPage(string pageId, CancellationToken cancellationToken)
        {
            var forms = await _mediator.Send(new GetFormsPage(pageId, User), cancellationToken);

            return Ok(forms);
        }

        /// <summary>
        /// In attribute routing the literal template pages outranks the {pageId} parameter, so GET
        /// api/page/forms/pages reaches this action and not GetPage with pageId = "pages". The same
        /// holds for history.
        /// </summary>
        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Models.FormsPage[]), Description = "Gets available forms pages for the current user")]
        [Route("pages")]
        public async Task<IActionResult> GetPages(CancellationToken cancellationToken)
        {
            var pages = await _mediator.Send(new GetFormsPages(), cancellationToken);

            return Ok(pages);
        }

        /// <summary>
        /// formId is not in the route template, so it is bound from the query string, e.g. GET
        /// api/page/forms/history?formId=&lt;guid&gt;.
        /// </summary>
        [HttpGet]
        [Route("history")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(FormHistoryResponse), Description = "Gets form history events")]
        public async Task<IActionResult> GetFormHistory(Guid formId, CancellationToken cancellationToken)
        {
            var result = await _mediator.Send(new GetFormHistoryRequest(formId), cancellationToken);

            return Ok(result);
        }

        /// <summary>
        /// AllowAnonymous exempts this action from the class-level Authorize, so the token email
        /// can be requested without signing in.
        /// </summary>
        [AllowAnonymous]
        [HttpPost]
        [Route("EmailFormToken")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Sends an email containing the saved form access token")]
        public async Task<ActionResult> EmailFormToken([FromBody] SendTokenEmailRequest dto, CancellationToken cancellationToken = default)
        {
            // The body DTO is itself the MediatR request, so it is sent unchanged. Nothing from
            // the handler is returned, only an empty 200.
            await _mediator.Send(dto, cancellationToken);

            return Ok();
        }
    }
}
