/*
 * Empty action filter attribute that works only as a marker, as on the base GET of the HTML
 * template controller.
 */
using Microsoft.AspNetCore.Mvc.Filters;

namespace PriraTor.WebApps.Administration.API.Controllers.Permissions;

public class NorvetraPermissionIgnore : ActionFilterAttribute
{
}
