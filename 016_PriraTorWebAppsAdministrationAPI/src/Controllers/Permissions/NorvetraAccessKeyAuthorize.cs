/*
 * Authorization attribute fixed to the "AdminAccessKey" policy, so applying it takes no arguments.
 */
using Microsoft.AspNetCore.Authorization;

namespace PriraTor.WebApps.Administration.API.Controllers.Permissions;

public class NorvetraAccessKeyAuthorize : AuthorizeAttribute
{
    public NorvetraAccessKeyAuthorize() : base("AdminAccessKey")
    {
        
    }
}
