/*
 * A separate empty marker requirement that differs from the service-key requirement only by its
 * type.
 */
using Microsoft.AspNetCore.Authorization;

namespace PriraTor.WebApps.Web.Authorization.Requirements
{
    public class AdministrativeUserRequirement : IAuthorizationRequirement
    {
    }
}
