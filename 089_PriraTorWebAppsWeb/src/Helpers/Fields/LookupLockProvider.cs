// Written for the build: MvcModule registers this provider as one instance ("so every caller shares the same lock
// state"); no shipped file resolves it or calls a member, so it holds none.
namespace PriraTor.WebApps.Web.Helpers.Fields;

public class LookupLockProvider
{
}
