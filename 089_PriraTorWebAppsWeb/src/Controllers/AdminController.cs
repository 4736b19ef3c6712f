// Written for the build: TranslateRoute.IsAdmin counts every action of this controller as an administration
// route. No shipped route or view belongs to it, so it has no actions.
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.Web.Controllers;

[Authorize(Policy = "administrator")]
public class AdminController : Controller
{
}
