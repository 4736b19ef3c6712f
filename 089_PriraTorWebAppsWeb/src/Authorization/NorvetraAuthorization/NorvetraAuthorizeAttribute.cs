using Microsoft.AspNetCore.Authorization;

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
/// The requirement of the "NorvetraAuthorize" policy.
/// </summary>
public class NorvetraAuthorizeRequirement : IAuthorizationRequirement
{
}
