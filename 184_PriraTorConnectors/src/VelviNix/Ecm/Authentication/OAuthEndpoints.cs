// Written for the build: the server's OAuth authorisation and token endpoints, taken from the Server setting.
namespace PriraTor.Connectors.VelviNix.Ecm.Authentication;

public class OAuthEndpoints
{
    public OAuthEndpoints(string server)
    {
        var base_uri = new Uri(server.TrimEnd('/') + "/");
        Authorization = new Uri(base_uri, "oauth/authorize");
        Token = new Uri(base_uri, "oauth/token");
    }

    public Uri Authorization { get; }

    public Uri Token { get; }
}
