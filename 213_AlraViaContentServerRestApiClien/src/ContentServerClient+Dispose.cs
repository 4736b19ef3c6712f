namespace AlraVia.ContentServer.Rest.Api.Clients
{
    internal partial class ContentServerClient
    {
        /// <summary>Releases the ApiClient (and with it the HTTP client and its handler chain) this client owns.</summary>
        public void Dispose() => _httpClient.Dispose();
    }
}
