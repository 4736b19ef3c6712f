// Written for the build: MvcModule registers this type; no shipped file or view resolves it or calls a member,
// so it holds none. It stands in the web app's root namespace, where MvcModule finds it.
namespace PriraTor.WebApps.Web;

public class MenuItemFactory
{
}
