/*
 * Hides HttpClient construction behind a single Create method for internal callers.
 */
namespace Ixlevan.Authority.Purchases.WebApi
{
    internal interface IHttpClientFactory
    {
        System.Net.Http.HttpClient Create();
    }
}
