using PriraTor.Connectors.Shared;

namespace Ixlevan.AuthorityAltitude.WebApi.NameRegister
{
    /// <summary>
    /// Client of the Authority Altitude name-register API (written for the build: the generated client was not
    /// shipped; AuthorityClientFactory creates it; no connector calls it yet).
    /// </summary>
    public class NameRegisterClient : HttpClientBase
    {
        internal NameRegisterClient(IHttpClientFactory http_client_factory) : base(http_client_factory)
        {
        }
    }
}
