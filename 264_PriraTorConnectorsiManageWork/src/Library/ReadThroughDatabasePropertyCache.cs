/*
 * Looks up a caption first in the shared in-memory cache and, on a miss, asks the REST API. It
 * stores the first label returned so later lookups for the same alias skip the request. A caption
 * missing from both places yields null and is not stored, so it is requested again on every call.
 */
using PriraTor.iManageWork.RestApi;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.iManageWork.Library
{
    internal class ReadThroughDatabasePropertyCache : IReadOnlyDatabasePropertyCache
    {
        private readonly ILogger _logger;
        private readonly IRestClient _restClient;
        private readonly InMemoryDatabasePropertyCache _inMemoryCache;

        public ReadThroughDatabasePropertyCache(
            ILogger logger,
            IRestClient rest_client,
            InMemoryDatabasePropertyCache in_memory_cache)
        {
            _logger = logger;
            _restClient = rest_client;
            _inMemoryCache = in_memory_cache;
        }

        public async Task<string> GetCaptionAsync(string alias, CancellationToken cancellation_token)
        {
            string caption = await _inMemoryCache.GetCaptionAsync(alias, cancellation_token).ConfigureAwait(false);

            // Only null counts as a miss, so a cached empty string is returned without a request.
            if (caption != null)
                return caption;

            var response = await _restClient.GetCaptions(alias, 1033, cancellation_token).ConfigureAwait(false);

            if (response.Data != null && response.Data.Count > 0)
            {
                // When the API returns several entries, only the first label is used.
                caption = response.Data[0].Label;
                SetCaption(alias, caption);

                return caption;
            }

            return null;
        }

        private void SetCaption(string alias, string caption)
        {
            _logger.LogInformation("Caching database property {Alias} caption = '{Label}'", alias, caption);
            _inMemoryCache.SetCaption(alias, caption);
        }
    }
}
