using PriraTor.Connectors.HPRecordsManager.Library;
using Microsoft.Extensions.Logging;
using System.Diagnostics;

namespace PriraTor.Connectors.HPRecordsManager.Common;

/// <summary>
/// Pool of connections split into available and in-use lists, guarded by one lock; size counts both
/// lists and never exceeds MaxSize.
/// </summary>
internal class ConnectionPool : IDisposable
{
    private readonly object _syncObject = new();

    private readonly List<Connection> _availableConnections = new();

    private readonly List<Connection> _inUseConnections = new();

    private bool _isDisposed;

    public int MaxSize { get; }
    public TimeSpan ConnectionTimeout { get; }

    public ConnectionPool(int max_pool_size, TimeSpan connection_timeout)
    {
        if (max_pool_size < 1)
        {
            throw new ArgumentOutOfRangeException("max_pool_size", "Value must be greater than 0");
        }

        // Only zero is rejected here; a negative timeout is accepted.
        if (connection_timeout == TimeSpan.Zero)
        {
            throw new ArgumentOutOfRangeException("connection_timeout", "Value must be greater than 0");
        }

        MaxSize = max_pool_size;
        ConnectionTimeout = connection_timeout;
    }

    public int CurrentSize
    {
        get
        {
            lock (_syncObject)
            {
                return _availableConnections.Count + _inUseConnections.Count;
            }
        }
    }

    /// <summary>
    /// Busy-waits until a connection is free or the timeout passes. A timeout is only checked after
    /// a failed attempt, so one attempt always runs.
    /// </summary>
    public Connection Acquire(ILogger context, ConnectionParameters connection_params, TimeSpan timeout)
    {
        Connection connection = null;
        var watch = Stopwatch.StartNew();

        while (!TryAcquire(context, connection_params, out connection))
        {
            Thread.SpinWait(1000);
            if (watch.Elapsed > timeout)
            {
                throw new TimeoutException("Acquire connection from pool timed-out");
            }
        }

        return connection;
    }

    /// <summary>
    /// Returns false only when the pool is full and every connection is in use; a failed open
    /// disposes the connection and rethrows.
    /// </summary>
    private bool TryAcquire(ILogger logger, ConnectionParameters connection_params, out Connection connection)
    {
        if (IsDisposed)
        {
            throw new ObjectDisposedException("ConnectionPool");
        }

        Connection expiredConnection = null;

        try
        {
            lock (_syncObject)
            {
                Cleanup(logger);

                // Iterates a copy because matching entries are removed from the list inside the
                // loop.
                var connectionsToCheck = new List<Connection>(_availableConnections);

                foreach (var existingConnection in connectionsToCheck)
                {
                    if (existingConnection.ConnectionParameters.IsMatch(connection_params))
                    {
                        logger.LogInformation($"Acquiring connection '{existingConnection.Id}' from pool");
                        _availableConnections.Remove(existingConnection);
                        // A matching connection that is no longer open is disposed and the search
                        // continues, so stale entries do not block reuse.
                        if (existingConnection.IsOpen(logger))
                        {
                            _inUseConnections.Add(existingConnection);
                            connection = existingConnection;
                            // Repoints the client's logging at the caller that now owns the
                            // connection.
                            connection.ClientInstance.Logger = logger;
                            return true;
                        }
                        else
                        {
                            DisposeConnection(logger, existingConnection);
                        }
                    }
                }

                if (CurrentSize < MaxSize)
                {
                    logger.LogInformation("Creating new connection");
                    connection = Connection.Create(logger, connection_params);
                    logger.LogInformation($"Adding connection to pool: Id='{connection.Id}' DatabaseId='{connection_params.DatabaseId}' ImpersonateLogin='{connection_params.ImpersonateLogin}'");
                    _inUseConnections.Add(connection);
                    logger.LogInformation($"Connection pool size = {CurrentSize}");
                }
                else if (_availableConnections.Count > 0)
                {
                    
                    // At capacity, the oldest idle connection is evicted to make room, since its
                    // parameters did not match. It is disposed in the finally block, outside the
                    // lock.
                    expiredConnection = _availableConnections[0];
                    logger.LogInformation($"Dropping connection {expiredConnection.Id} from pool");
                    _availableConnections.RemoveAt(0);
                    logger.LogInformation("Creating new connection");
                    connection = Connection.Create(logger, connection_params);
                    logger.LogInformation($"Adding connection to pool: Id='{connection.Id}' DatabaseId='{connection_params.DatabaseId}' ImpersonateLogin='{connection_params.ImpersonateLogin}'");
                    _inUseConnections.Add(connection);
                    logger.LogInformation($"Connection pool size = {CurrentSize}");
                }
                else
                {
                    connection = null;
                    return false;
                }
            }

            // The new connection is already counted as in use, so other threads cannot overfill
            // the pool while it opens.
            try
            {
                logger.LogInformation($"Opening connection '{connection.Id}'");
                connection.Open(logger); // connection.Open() may take a while, so do it outside the lock
                return true;
            }
            catch
            {
                lock (_syncObject)
                {
                    _inUseConnections.Remove(connection);
                    DisposeConnection(logger, connection);
                }

                throw;
            }
        }
        finally
        {
            if (expiredConnection != null)
            {
                DisposeConnection(logger, expiredConnection);
            }
        }
    }

    /// <summary>
    /// A connection the pool does not track is disposed and not returned to the pool; only
    /// connections still undisposed become available again.
    /// </summary>
    public void Release(ILogger logger, Connection connection)
    {
        if (IsDisposed)
        {
            // We're shutting down, so just close the connection.
            DisposeConnection(logger, connection);
            return;
        }

        lock (_syncObject)
        {
            if (!_inUseConnections.Remove(connection))
            {
                logger.LogInformation($"Connection {connection.Id} not found in pool");
                DisposeConnection(logger, connection);
            }

            if (!connection.IsDisposed)
            {
                // Restarts the idle clock used by HasExpired in Cleanup.
                connection.LastAccessedTime = DateTime.Now;
                logger.LogInformation($"Releasing connection {connection.Id} to pool");
                _availableConnections.Add(connection);
            }
        }
    }

    /// <summary>
    /// Drops idle connections that are disposed or idle longer than ConnectionTimeout; disposal
    /// happens after the lock is released.
    /// </summary>
    public void Cleanup(ILogger logger)
    {
        List<Connection> expiredConnections = null;

        lock (_syncObject)
        {
            expiredConnections = _availableConnections.Where(connection => connection.IsDisposed || connection.HasExpired(ConnectionTimeout)).ToList();

            foreach (var connection in expiredConnections)
            {
                if (connection.IsDisposed)
                {
                    logger.LogInformation($"Removing disposed connection {connection.Id} from pool");
                }
                else
                {
                    logger.LogInformation($"Removing expired connection {connection.Id} from pool");
                }
                _availableConnections.Remove(connection);
            }

            logger.LogInformation($"Connection pool size = {CurrentSize}");
        }

        foreach (var connection in expiredConnections)
        {
            if (!connection.IsDisposed)
            {
                DisposeConnection(logger, connection);
            }
        }
    }

    private void DisposeConnection(ILogger logger, Connection connection)
    {
        try
        {
            logger?.LogDebug($"Disposing connection {connection.Id}");
            connection.Dispose();
        }
        catch (Exception ex)
        {
            logger?.LogWarning(ex, $"{ex}");
        }
    }

    /// <summary>
    /// Only idle connections are disposed; in-use ones are forgotten and get disposed when released
    /// after the pool is disposed.
    /// </summary>
    public void Clear(ILogger logger)
    {
        List<Connection> connectionsToDispose = null;

        lock (_syncObject)
        {
            connectionsToDispose = new List<Connection>(_availableConnections);
            _availableConnections.Clear();
            _inUseConnections.Clear();
        }

        foreach (var connection in connectionsToDispose)
        {
            DisposeConnection(logger, connection);
        }
    }

    public bool IsDisposed => _isDisposed;

    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                // Null logger because Dispose has no caller context; DisposeConnection tolerates a
                // null logger.
                Clear(null);
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }
}
