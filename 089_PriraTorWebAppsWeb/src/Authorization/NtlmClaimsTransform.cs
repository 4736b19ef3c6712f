/*
 * Hooks into ASP.NET Core claims transformation: each authenticated principal is logged by its
 * user id and handed to the application's authentication service, and the principal that service
 * maps replaces the incoming one.
 */
using PriraTor.WebApps.Util;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Logging;
using System.Security.Claims;
using System.Threading.Tasks;
using IAuthenticationService = PriraTor.WebApps.Authentication.IAuthenticationService;

namespace PriraTor.WebApps.Web.Authorization
{
    internal class NtlmClaimsTransform : IClaimsTransformation
    {
        private readonly ILogger _logger;
        private readonly IAuthenticationService _service;

        public NtlmClaimsTransform(ILogger<NtlmClaimsTransform> logger, IAuthenticationService service)
        {
            _logger = logger;
            _service = service;
        }

        /// <summary>
        /// ASP.NET Core may run claims transformations on every authenticate call, so this mapping
        /// can run more than once in a request's life.
        /// </summary>
        public async Task<ClaimsPrincipal> TransformAsync(ClaimsPrincipal principal)
        {
            _logger.LogDebug("Transforming {user}", IdentityHelper.GetUserId(principal));
            return await _service.MapAuthenticatedUser(principal);
        }
    }
}
