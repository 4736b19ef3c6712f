// Written for the build: MvcModule registers this type as one instance; no shipped file resolves it or calls a
// member, so it holds none.
namespace PriraTor.WebApps.Web.Helpers.Fields;

public class MetadataUpgrader
{
}
