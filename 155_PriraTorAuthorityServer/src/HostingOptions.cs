// Written for the build: the "HostingOptions" section of appsettings.json that Startup.Configure
// reads; BasePath serves the server under a path base behind a proxy.
namespace PriraTor.AuthorityServer
{
    public class HostingOptions
    {
        public string BasePath { get; set; }
    }
}
