/*
 * Wraps caption lookups for the first two custom database properties, giving a fixed English label
 * when the cache has no caption.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.iManageWork.Library;
internal static class IReadOnlyDatabasePropertyCacheExtensions {
    public static async Task<string> GetCustomProperty1CaptionOrDefaultAsync(this IReadOnlyDatabasePropertyCache cache, CancellationToken cancellation_token) {
        var caption = await cache.GetCaptionAsync("custom1", cancellation_token).ConfigureAwait(false);
        // Null and empty captions both fall back, so an empty label stored in the cache still
        // shows as "Custom Property 1".
        return string.IsNullOrEmpty(caption) ? "Custom Property 1" : caption;
    }

    public static async Task<string> GetCustomProperty2CaptionOrDefaultAsync(this IReadOnlyDatabasePropertyCache cache, CancellationToken cancellation_token) {
        var caption = await cache.GetCaptionAsync("custom2", cancellation_token) .ConfigureAwait(false);
        return string.IsNullOrEmpty(caption) ? "Custom Property 2" : caption;
    }
}
