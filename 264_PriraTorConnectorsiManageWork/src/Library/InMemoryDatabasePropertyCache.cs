/*
 * Keeps database property captions in one process-wide dictionary shared by every instance, and
 * each instance scopes its keys to one server, customer and database. SetCaption fills the
 * dictionary and GetCaptionAsync reads it synchronously. The extension methods look up the two
 * custom property aliases and fall back to fixed labels when nothing is found.
 */
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.iManageWork.RestApi;

namespace PriraTor.Connectors.iManageWork.Library
{
    internal sealed class InMemoryDatabasePropertyCache : IReadOnlyDatabasePropertyCache
    {
        /// <summary>
        /// The field is static, so entries outlive any one instance, and the concurrent dictionary
        /// lets parallel requests read and write it without locks.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> _cache = new();
        private readonly ConnectionInfo _connectionInfo;

        public InMemoryDatabasePropertyCache(ConnectionInfo connection_info)
        {
            _connectionInfo = connection_info;
        }

        /// <summary>
        /// For example, server Srv, customer 5, database Db and alias Custom1 give the key
        /// "srv:5:db:custom1", so differences in case never split entries.
        /// </summary>
        private string BuildKey(string alias)
            => string.Join(":", _connectionInfo.ServerUrl, _connectionInfo.CustomerId, _connectionInfo.DatabaseId, alias).ToLowerInvariant();

        public Task<string> GetCaptionAsync(string alias, CancellationToken cancellation_token)
        {
            string key = BuildKey(alias);

            // A miss leaves caption null.
            _cache.TryGetValue(key, out string caption);

            return Task.FromResult(caption);
        }

        public void SetCaption(string alias, string caption)
        {
            string key = BuildKey(alias).ToLowerInvariant();

            _cache[key] = caption;
        }
    }

    internal static class IReadOnlyDatabasePropertyCacheExtensions
    {
        public static async Task<string> GetCustomProperty1CaptionOrDefaultAsync(this IReadOnlyDatabasePropertyCache cache, CancellationToken cancellation_token)
        {
            string caption = await cache.GetCaptionAsync("custom1", cancellation_token).ConfigureAwait(false);

            // An empty caption is treated the same as a missing one.
            return string.IsNullOrEmpty(caption) ? "Custom Property 1" : caption;
        }
        public static async Task<string> GetCustomProperty2CaptionOrDefaultAsync(this IReadOnlyDatabasePropertyCache cache, CancellationToken cancellation_token)
        {
            string caption = await cache.GetCaptionAsync("custom2", cancellation_token).ConfigureAwait(false);

            return string.IsNullOrEmpty(caption) ? "Custom Property 2" : caption;
        }
    }
}
