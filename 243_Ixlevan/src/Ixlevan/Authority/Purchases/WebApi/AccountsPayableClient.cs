namespace Ixlevan.Authority.Purchases.WebApi
{
    /// <summary>
    /// Client of the Authority accounts-payable API (written for the build: the generated client was not shipped;
    /// AuthorityClientFactory creates it; the calls the purchases connector (247) makes are not written yet).
    /// </summary>
    public class AccountsPayableClient : HttpClientBase
    {
        internal AccountsPayableClient(IHttpClientFactory http_client_factory) : base(http_client_factory)
        {
        }
    }

    /// <summary>
    /// Client of the Authority accounts-payable OCR API (as AccountsPayableClient).
    /// </summary>
    public class AccountsPayableOcrClient : HttpClientBase
    {
        internal AccountsPayableOcrClient(IHttpClientFactory http_client_factory) : base(http_client_factory)
        {
        }
    }
}
