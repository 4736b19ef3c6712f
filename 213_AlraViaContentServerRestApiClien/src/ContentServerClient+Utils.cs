/*
 * Stores the ApiClient that every endpoint method sends through, and turns a relative path plus a
 * parameter dictionary into a request path with a query string.
 */
namespace AlraVia.ContentServer.Rest.Api.Clients
{
    internal partial class ContentServerClient
    {
        private ApiClient _httpClient;

        public ContentServerClient(ApiClient httpClient)
        {
            _httpClient = httpClient;
        }

        internal static string BuildUrlPath(string path, Dictionary<string, object> query_params, bool include_empty_values = false)
        {
            // Unset optional arguments drop out here, since null values and values whose text is
            // empty are skipped by default.
            var query_params_to_send = query_params
                                        .Where(kvp => include_empty_values || !string.IsNullOrEmpty(kvp.Value?.ToString()))
                                        .ToArray();
            if (query_params_to_send.Any())
            {
                // Keys are sorted and values escaped, so {"page",2},{"limit",50} becomes
                // "limit=50&page=2".
                var query_string = string.Join("&", query_params_to_send
                                        .OrderBy(kvp => kvp.Key)
                                        .Select(kvp => $"{kvp.Key}={Uri.EscapeDataString(kvp.Value.ToString())}"));
                path = path + "?" + query_string;
            }
            return path;
        }
    }
}
