/*
 * Shares network connections between callers, matching them by share parameters. Acquire reuses an
 * idle matching connection or opens a new one; when the pool is full it first closes an idle
 * connection of any share. The wrapper's Dispose hands the connection back through Release. One
 * lock guards the list and every InUse flag. After the pool is disposed, connections still in use
 * are closed when they are released instead of being kept.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.FileSystem.Library.Models;

namespace PriraTor.Connectors.FileSystem.Library;

/// <summary>
/// Keeps share connections open for reuse: a connection is handed to one caller at a time and
/// goes back to the pool when that caller disposes it; at most max_size connections stay open.
/// </summary>
internal sealed class ConnectionPool : IDisposable
{
    private readonly int _maxSize;
    /// <summary>
    /// Holds idle and in-use connections alike. A max_size of zero or less makes every Acquire
    /// throw, since there is never an idle entry to evict.
    /// </summary>
    private readonly List<PooledConnection> _connections = [];
    private readonly object _lock = new();
    private bool _disposed;

    public ConnectionPool(int max_size)
    {
        _maxSize = max_size;
    }

    public IPooledConnection Acquire(ILogger logger, NetworkShareParameters parameters)
    {
        lock (_lock)
        {
            ObjectDisposedException.ThrowIf(_disposed, this);

            var connection = _connections.FirstOrDefault(item => !item.InUse && item.Parameters.Matches(parameters));
            if (connection is not null)
            {
                logger.LogInformation($"Using existing connection: Share={parameters.Share}");
                connection.InUse = true;
                return connection;
            }

            // With max_size 2, two idle share-A connections and a request for share B, one A
            // connection is closed and B takes its slot. When every connection is in use this
            // throws rather than waits.
            if (_connections.Count >= _maxSize)
            {
                var idle = _connections.FirstOrDefault(item => !item.InUse)
                           ?? throw new InvalidOperationException("Connection pool has no available connections");
                _connections.Remove(idle);
                idle.Connection.Dispose();
            }

            logger.LogInformation($"Connecting to share: Share={parameters.Share}");
            connection = new PooledConnection(this, new NetworkConnection(parameters.Share, parameters.Credential), parameters) { InUse = true };
            _connections.Add(connection);
            return connection;
        }
    }

    private void Release(PooledConnection connection)
    {
        lock (_lock)
        {
            connection.InUse = false;
            if (_disposed)
            {
                connection.Connection.Dispose();
            }
        }
    }

    public void Dispose()
    {
        lock (_lock)
        {
            _disposed = true;
            // In-use connections are skipped here; Release closes them later.
            foreach (var connection in _connections.Where(item => !item.InUse))
            {
                connection.Connection.Dispose();
            }
            _connections.Clear();
        }
    }

    private sealed class PooledConnection(ConnectionPool pool, NetworkConnection connection, NetworkShareParameters parameters) : IPooledConnection
    {
        public NetworkConnection Connection { get; } = connection;

        public NetworkShareParameters Parameters { get; } = parameters;

        public bool InUse { get; set; }

        public void Dispose() => pool.Release(this);
    }
}
