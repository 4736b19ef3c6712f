/*
 * Runs the OAuth authorisation steps for several provider kinds. In the inbuilt and custom
 * Microsoft flows, a POST to a route ending in /create starts authorisation and hands the handler
 * a callback URL built from the current request with "/create" removed. That URL is the route of
 * the matching GET action, which later receives code and state and rebuilds the same address for
 * its own handler call. Blackbaud has only the GET step in this class, and the plain Microsoft and
 * Eim actions pass only a provider id. The query and clear actions let a client read a provider's
 * status and end a session by id.
 */
using PriraTor.WebApps.Administration.API.Models.Features.OAuth;
using PriraTor.WebApps.Administration.API.Requests.Features.OAuth;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;

namespace PriraTor.WebApps.Administration.API.Controllers.Features
{
    /// <summary>
    /// NorvetraPermissionIgnore leaves these actions under the administrator policy alone. The GET
    /// actions serve as provider redirect targets.
    /// </summary>
    [Authorize(Policy = "administrator")]
    [Route("administration/oauth")]
    [NorvetraPermissionIgnore]
    public class AdministrationOAuthController : Controller
    {
        private readonly IMediator _mediator;
        public AdministrationOAuthController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpGet]
        [Route("blackbaud")]
        public async Task<IActionResult> Blackbaud(string code, Guid state, CancellationToken cancellationToken = default)
        {
            // An empty or missing code skips the handler and sends the browser to
            // Admin/OAuthCallback, with closeOnRedirect=true added as a route value.
            if (string.IsNullOrEmpty(code))
            {
                return RedirectToAction("OAuthCallback", "Admin", new { closeOnRedirect = true });
            }

            var callback = $"{Request.Scheme}://{Request.Host}{Request.PathBase.Value}{Request.Path}";
            await _mediator.Send(new AuthoriseOAuthBlackboardRequest(code, state, callback), cancellationToken);

            // Unlike the no-code branch above, this redirect does not set closeOnRedirect.
            return RedirectToAction("OAuthCallback", "Admin");
        }

        [HttpPost]
        [Route("microsoft")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully created provider")]
        public async Task<IActionResult> CreateMicrosoftProvider(Guid providerId, CancellationToken cancellationToken = default)
        {
            // Only the provider id is sent here; no callback URL is built, unlike the inbuilt and
            // custom Microsoft actions.
            await _mediator.Send(new AuthoriseOAuthMicrosoftRequest(providerId), cancellationToken);

            return Ok();
        }

        [HttpPost]
        [Route("microsoftInbuilt/create")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully created provider")]
        public async Task<IActionResult> CreateMicrosoftInbuiltProvider(Guid providerId, Guid externalConnectionId, CancellationToken cancellationToken = default)
        {
            var callback = $"{Request.Scheme}://{Request.Host}{Request.PathBase.Value}{Request.Path}";
            // Turns .../oauth/microsoftInbuilt/create into .../oauth/microsoftInbuilt, the route
            // of MicrosoftInbuiltCallback; changing either route would break this link.
            callback = callback.Replace("/create", "");

            await _mediator.Send(new AuthoriseOAuthMicrosoftInbuiltRequest(providerId, callback, externalConnectionId), cancellationToken);

            return Ok();
        }

        [HttpGet]
        [Route("microsoftInbuilt")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully created provider")]
        public async Task<IActionResult> MicrosoftInbuiltCallback(string code, Guid state, CancellationToken cancellationToken = default)
        {
            // Without a code the handler is not called and a plain 200 is returned, rather than
            // the redirect that the Blackbaud action uses.
            if (string.IsNullOrEmpty(code))
            {
                return Ok();
            }

            // Built the same way as in the create action, where "/create" was stripped, so both
            // steps pass the handler the same address.
            var callback = $"{Request.Scheme}://{Request.Host}{Request.PathBase.Value}{Request.Path}";
            // The arguments are passed as state, callback, code, an order that differs from the
            // Blackbaud request, which takes code first.
            await _mediator.Send(new AuthoriseOAuthMicrosoftInbuiltCallbackRequest(state, callback, code), cancellationToken);

            return RedirectToAction("OAuthCallback", "Admin");
        }

        [HttpPost]
        [Route("microsoftCustom/create")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully created provider")]
        public async Task<IActionResult> CreateMicrosoftCustomProvider(Guid providerId, Guid externalConnectionId, CancellationToken cancellationToken = default)
        {
            var callback = $"{Request.Scheme}://{Request.Host}{Request.PathBase.Value}{Request.Path}";
            // The same removal as in the inbuilt flow, here pointing at the microsoftCustom route
            // handled by MicrosoftCustomCallback.
            callback = callback.Replace("/create", "");

            await _mediator.Send(new AuthoriseOAuthMicrosoftCustomRequest(providerId, callback, externalConnectionId), cancellationToken);

            return Ok();
        }

        [HttpGet]
        [Route("microsoftCustom")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully created provider")]
        public async Task<IActionResult> MicrosoftCustomCallback(string code, Guid state, CancellationToken cancellationToken = default)
        {
            // As in the inbuilt callback, a missing code returns a 200 without calling the
            // handler.
            if (string.IsNullOrEmpty(code))
            {
                return Ok();
            }

            var callback = $"{Request.Scheme}://{Request.Host}{Request.PathBase.Value}{Request.Path}";
            await _mediator.Send(new AuthoriseOAuthMicrosoftCustomCallbackRequest(state, callback, code), cancellationToken);

            return RedirectToAction("OAuthCallback", "Admin");
        }

        [HttpPost]
        [Route("eim")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully created provider")]
        public async Task<IActionResult> CreateEimProvider(Guid providerId, CancellationToken cancellationToken = default)
        {
            // Like the plain Microsoft action, it forwards only the provider id and returns an
            // empty 200.
            await _mediator.Send(new AuthoriseOAuthEimRequest(providerId), cancellationToken);

            return Ok();
        }

        [HttpGet]
        [Route("query")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OAuthProviderModel), Description = "Successfully queried provider")]
        public async Task<IActionResult> Query(Guid id, string providerType, bool waitForAuthorised = false, CancellationToken cancellationToken = default)
        {
            // A missing or unparseable id is also bound as Guid.Empty, so such requests get a 404
            // before any handler runs.
            if (id == Guid.Empty)
            {
                return NotFound();
            }

            // waitForAuthorised is false when it is absent from the query; any waiting it
            // triggers, and the meaning of providerType, are decided by the handler.
            var response = await _mediator.Send(new QueryOAuthProvider(id, providerType, waitForAuthorised), cancellationToken);
            return Ok(response);
        }

        [HttpPost]
        [Route("clear")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "clears an oauth session")]
        public async Task<IActionResult> ClearSession(Guid id, CancellationToken cancellationToken = default)
        {
            // There is no Guid.Empty check here, unlike Query, so any id, including an empty one,
            // is passed to the handler.
            await _mediator.Send(new ClearSessionRequest(id), cancellationToken);

            return Ok();
        }
    }
}
