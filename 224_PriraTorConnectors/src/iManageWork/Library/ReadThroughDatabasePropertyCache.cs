/*
 * Looks up database property captions in the shared in-memory cache first, and on a miss asks the
 * REST API and stores the result.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.iManageWork.RestApi;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.iManageWork.Library;

internal class ReadThroughDatabasePropertyCache : IReadOnlyDatabasePropertyCache {
    private readonly ILogger _logger;
    private readonly IRestClient _restClient;
    private readonly InMemoryDatabasePropertyCache _inMemoryCache;

    public ReadThroughDatabasePropertyCache(ILogger logger, IRestClient rest_client, InMemoryDatabasePropertyCache in_memory_cache) {
        _logger = logger;
        _restClient = rest_client;
        _inMemoryCache = in_memory_cache;
    }

    public async Task<string> GetCaptionAsync(string alias, CancellationToken cancellation_token) {
        var caption = await _inMemoryCache.GetCaptionAsync(alias, cancellation_token).ConfigureAwait(false);
        // Only null counts as a miss; an empty string that was cached is returned as is.
        if (caption != null) {
            return caption;
        }

        // en-US
        var captions = await _restClient.GetCaptions(alias, 1033, cancellation_token).ConfigureAwait(false);

        if (captions.Data != null && captions.Data.Count > 0) {
            // Only the first returned label is used and cached.
            caption = captions.Data[0].Label;
            SetCaption(alias, caption);
            return caption;
        }

        // A lookup with no results caches nothing, so the next call for the same alias queries the
        // API again.
        return null;
    }

    private void SetCaption(string alias, string caption) {
        _logger.LogInformation("Caching database property {Alias} caption = '{Label}'", alias, caption);
        _inMemoryCache.SetCaption(alias, caption);
    }
}
