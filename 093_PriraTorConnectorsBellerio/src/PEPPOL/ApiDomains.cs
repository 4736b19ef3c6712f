/*
 * Fixed production and development base addresses, each ending in a slash so relative endpoint
 * paths append to them.
 */
namespace PriraTor.Connectors.Bellerio.PEPPOL;

internal static class ApiDomains
{
    public static readonly Uri PRODUCTION_URI = new("https://secure.bellerio.cloud/");
    public static readonly Uri DEVELOPMENT_URI = new("https://securedev.bellerio.cloud/");
}
