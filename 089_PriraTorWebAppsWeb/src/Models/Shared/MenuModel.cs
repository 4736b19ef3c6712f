// Written for the build: the answer of HomePageRequest, which HomeController's index page shows. Neither its handler
// (namespace Requests.Home.Handlers) nor the home view were shipped, so nothing names its members yet.
namespace PriraTor.WebApps.Web.Models.Shared;

public class MenuModel
{
}
