// Written for the build: the integration service's address that 089's BrilelinModule builds from the cached
// integration settings (Endpoint, IgnoreSslErrors, ApiKey) and ClientFactory connects to.
namespace PriraTor.WebApps.Integrations.BRILELIN;

public class Endpoint
{
    public Endpoint(Uri uri, bool ignoreSslErrors, string? apiKey = null)
    {
        Uri = uri;
        IgnoreSslErrors = ignoreSslErrors;
        ApiKey = apiKey;
    }

    public Uri Uri { get; }

    public bool IgnoreSslErrors { get; }

    public string? ApiKey { get; }
}
