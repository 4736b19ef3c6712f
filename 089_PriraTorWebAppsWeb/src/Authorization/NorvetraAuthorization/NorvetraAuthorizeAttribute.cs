using Microsoft.AspNetCore.Authorization;
using PriraTor.WebApps.Web.Authorization.ForceAuthenticationMode;

namespace PriraTor.WebApps.Web.Authorization.NorvetraAuthorization;

/// <summary>
/// Puts a controller or action under the "NorvetraAuthorize" policy that Startup registers.
/// </summary>
public class NorvetraAuthorizeAttribute : AuthorizeAttribute
{
    public const string PolicyName = "NorvetraAuthorize";

    public NorvetraAuthorizeAttribute() : base(PolicyName)
    {
    }
}

/// <summary>
/// The requirement of the "NorvetraAuthorize" policy: the site-wide rule on anonymous callers, force-authentication mode,
/// whose requirement is its own handler (the actions' handlers check sign-in themselves).
/// </summary>
public class NorvetraAuthorizeRequirement : ForceAuthenticationModeRequirement
{
}
