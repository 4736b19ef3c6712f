/*
 * Keeps database property captions in one process-wide dictionary, keyed per server, customer,
 * database and alias, and returns them without any remote call.
 */
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.iManageWork.RestApi;

namespace PriraTor.Connectors.iManageWork.Library;

internal sealed class InMemoryDatabasePropertyCache : IReadOnlyDatabasePropertyCache {
    private readonly ConnectionInfo _connectionInfo;
    public InMemoryDatabasePropertyCache(ConnectionInfo connection_info) {
        _connectionInfo = connection_info;
    }
    /// <summary>
    /// Static, so every instance shares it; the connection fields in the key keep entries for
    /// different databases apart.
    /// </summary>
    private static readonly ConcurrentDictionary<string, string> _cache = new ConcurrentDictionary<string, string>();

    private string BuildKey(string alias) {
        const string s = ":";
        var fields = new object[] { _connectionInfo.ServerUrl, _connectionInfo.CustomerId, _connectionInfo.DatabaseId, alias };
        var key = string.Join(s, fields).ToLowerInvariant();
        return key;
    }
    public Task<string> GetCaptionAsync(string alias, CancellationToken cancellation_token) {
        var key = BuildKey(alias);
        // A missing key leaves value null, and null is what callers read as "not cached".
        _cache.TryGetValue(key, out var value);
        return Task.FromResult(value);
    }

    public void SetCaption(string alias, string caption)
    {
        var key = BuildKey(alias).ToLowerInvariant();
        _cache[key] = caption;
    }
}
