/*
 * Exposes HTTP endpoints, under the administrator policy, for reading, saving and testing
 * authentication provider settings and for reading and saving authentication permission settings.
 * Each action builds a request object and hands it to the injected IMediator, whose handlers do
 * the work. Both save actions send their set request and then a fresh get request, so the client
 * receives the stored state as read back, not an echo of its own body.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Authentication;
using PriraTor.WebApps.Administration.API.Requests.Authentication;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers
{
    /// <summary>
    /// Access needs the administrator authorization policy, and the class carries
    /// NorvetraPermission with authentication for both arguments; one action below is marked
    /// NorvetraPermissionIgnore.
    /// </summary>
    [Authorize(Policy = "administrator")]
    [Route("api/administration/authentication")]
    [NorvetraPermission("authentication", "authentication")]
    public class AdministrationAuthenticationController : Controller
    {
        private readonly IMediator _mediator;

        public AdministrationAuthenticationController(IMediator mediator)
        {
            _mediator = mediator;
        }

        /// <summary>
        /// The only action here marked NorvetraPermissionIgnore; the token has a default, so
        /// callers may omit it.
        /// </summary>
        [HttpGet]
        [Route("")]
        [NorvetraPermissionIgnore]
        [SwaggerResponse(HttpStatusCode.OK, typeof(AdminAuthenticationProviderSettings), Description = "Successfully listed settings")]
        public async Task<IActionResult> GetAuthenticationSettings(CancellationToken cancellationToken = default)
        {
            var response = await _mediator.Send(new GetAuthenticationProviderSettingsRequest(), cancellationToken);
            return Ok(response);

        }

        /// <summary>
        /// Save, then read back: the response is what the get handler returns after the set handler
        /// has finished.
        /// </summary>
        [HttpPost]
        [Route("provider")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(AdminAuthenticationProviderSettings), Description = "Provider Settings saved")]
        public async Task<IActionResult> SetProviderSettings(
            [FromBody] AdminAuthenticationProviderSettings providerSettings, CancellationToken cancellationToken)
        {
            var request = new SetAuthenticationProviderSettingsRequest(providerSettings);
            await _mediator.Send(request, cancellationToken);
            // Sent only after the save has completed, so the read sees the new values; if the save
            // throws, this line is never reached.
            var res = await _mediator.Send(new GetAuthenticationProviderSettingsRequest(), cancellationToken);

            return Ok(res);
        }

        /// <summary>
        /// Hands the posted settings to the test handler and returns its result, documented as a
        /// bool; this action sends no save request itself.
        /// </summary>
        [HttpPost]
        [Route("provider/test")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(bool), Description = "Test providerSettings used")]
        public async Task<IActionResult> TestAuthenticationProvider(
            [FromBody] AdminAuthenticationProviderSettings providerSettings, CancellationToken cancellationToken)
        {
            var testResult = await _mediator.Send(new TestAuthenticationProvider(providerSettings), cancellationToken);
            return Ok(testResult);

        }

        [HttpGet]
        [Route("permissions")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(AdminAuthenticationPermissionsSettings), Description = "Returns the authentication permissions settings")]
        public async Task<IActionResult> GetPermissions(CancellationToken cancellationToken)
        {
            var response = await _mediator.Send(new GetAuthenticationPermissionsSettingsRequest(), cancellationToken);
            return Ok(response);
        }

        /// <summary>
        /// Same save-then-reread pattern as SetProviderSettings, applied to permission settings.
        /// </summary>
        [HttpPost]
        [Route("permissions")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(AdminAuthenticationPermissionsSettings), Description = "Sets the authentication permissions settings")]
        public async Task<IActionResult> SetPermissions(
            [FromBody] AdminAuthenticationPermissionsSettings permissionsSettings, CancellationToken cancellationToken)
        {
            var request = new SetAuthenticationPermissionsSettingsRequest(permissionsSettings);
            await _mediator.Send(request, cancellationToken);

            var res = await _mediator.Send(new GetAuthenticationPermissionsSettingsRequest(), cancellationToken);
            return Ok(res);
        }
    }
}
