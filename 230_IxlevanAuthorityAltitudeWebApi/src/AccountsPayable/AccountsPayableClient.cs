using PriraTor.Connectors.Shared;

namespace Ixlevan.AuthorityAltitude.WebApi.AccountsPayable
{
    /// <summary>
    /// Client of the Authority Altitude accounts-payable API (written for the build: the generated client was not
    /// shipped; AuthorityClientFactory creates it; the calls the connector (202) makes are not written yet).
    /// </summary>
    public class AccountsPayableClient : HttpClientBase
    {
        internal AccountsPayableClient(IHttpClientFactory http_client_factory) : base(http_client_factory)
        {
        }
    }

    /// <summary>
    /// Client of the Authority Altitude accounts-payable OCR API (as AccountsPayableClient).
    /// </summary>
    public class AccountsPayableOcrClient : HttpClientBase
    {
        internal AccountsPayableOcrClient(IHttpClientFactory http_client_factory) : base(http_client_factory)
        {
        }
    }
}
