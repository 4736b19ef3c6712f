/*
 * Authorization handler that acts as its own requirement and reads the same static switch as the
 * ForceAuthenticationMode filter. When the switch is off it always succeeds. When it is on, it
 * succeeds only for an authenticated user.
 */
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;

namespace PriraTor.WebApps.Web.Authorization.ForceAuthenticationMode
{
    public class ForceAuthenticationModeRequirement : AuthorizationHandler<ForceAuthenticationModeRequirement>, IAuthorizationRequirement
    {
        protected override async Task HandleRequirementAsync(AuthorizationHandlerContext context, ForceAuthenticationModeRequirement requirement)
        {
            if (ForceAuthenticationMode.IsInForceAuthenticationMode)
            {
                await handleAuthentication(context, requirement);
                return;
            }

            context.Succeed(requirement);
        }

        private async Task handleAuthentication(AuthorizationHandlerContext context, ForceAuthenticationModeRequirement requirement)
        {
            if (context.User.Identity.IsAuthenticated)
            {
                context.Succeed(requirement);
                return;
            }

            // Fail makes the whole policy fail, even if other handlers succeed.
            context.Fail();
        }
    }
}
