using System.Net.Http;

namespace PriraTor.Connectors.Shared;

/// <summary>
/// Supplies the HttpClient for one request of a web API client (written for the build: the Authority Altitude
/// client factory (230) implements it and hands itself to each client it creates).
/// </summary>
public interface IHttpClientFactory
{
    HttpClient Create();
}
