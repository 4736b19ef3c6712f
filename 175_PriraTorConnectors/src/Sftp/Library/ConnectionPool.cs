/*
 * Keeps up to a fixed number of connected SFTP clients and hands them out for reuse. A counting
 * semaphore caps how many callers hold a connection at once: Acquire waits on it and Release gives
 * the slot back, while a separate lock guards the connection list. Acquire first drops idle
 * connections that are disposed, expired or disconnected. It then reuses an idle connection whose
 * options equal the request, and otherwise opens a new client, closing one idle connection first
 * when the list is full. Each successful Acquire needs one matching Release to free its slot.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Sftp.Library;

internal class ConnectionPool : IDisposable
{
    private readonly ILogger _logger;

    private readonly SftpClientFactory _clientFactory;

    private readonly IList<PooledConnection> _connections;

    private readonly int _size;

    private readonly object _locker;
    /// <summary>
    /// Counts free slots, starting full at _size; each successful Acquire takes one and each
    /// Release returns one.
    /// </summary>
    private readonly Semaphore _sync;


    public ConnectionPool(ILogger logger, SftpClientFactory client_factory, int size)
    {
        _logger = logger;
        _clientFactory = client_factory;
        _connections = [];
        _size = size;
        _locker = new object();
        _sync = new Semaphore(_size, _size);
    }

    public IPooledConnection Acquire(ConnectionOptions parameters)
    {
        if (IsDisposed)
        {
            throw new ObjectDisposedException("Connection pool is disposed");
        }

        // Blocks until a slot is free, before taking the lock, so a waiting caller never holds the
        // list.
        _sync.WaitOne();

        try
        {
            lock (_locker)
            {
                CleanupConnections();

                if (SelectAvailableConnection(parameters, out PooledConnection? found_connection))
                {
                    found_connection.IsInUse = true;

                    _logger.LogInformation(
                        $"Using existing connection: Server={found_connection.Instance.ServerUrl} UserID={found_connection.Instance.LoggedInUserName}");

                    return found_connection;
                }

                // The list can be full of idle connections opened with other options; for example
                // with size 2, two idle connections to server A and a request for server B, one of
                // them is closed to make room.
                if (_connections.Count >= _size)
                {
                    if (!DropNextInactiveConnection())
                    {
                        throw new Exception("Connection Pool has no available connections");
                    }
                }

                var new_simpana_client = _clientFactory.CreateAndConnectClient(parameters);

                found_connection = new PooledConnection(this, new_simpana_client, parameters)
                {
                    IsInUse = true
                };

                _connections.Add(found_connection);

                _logger.LogInformation($"Added new connection. Count={_connections.Count}");

                return found_connection;
            }
        }
        catch
        {
            // Any failure, including a failed connect, returns the slot before rethrowing, so the
            // semaphore count stays in step with the connections held.
            _sync.Release();
            throw;
        }
    }

    public void Release(PooledConnection connection)
    {
        // A connection disposed while in use leaves the list here rather than being offered for
        // reuse.
        if (connection.IsDisposed)
        {
            lock (_locker)
            {
                _connections.Remove(connection);
            }
        }

        connection.IsInUse = false;

        _sync.Release();
    }


    private bool SelectAvailableConnection(ConnectionOptions? connection_parameters, [NotNullWhen(true)] out PooledConnection? connection)
    {
        foreach (var conn in _connections)
        {
            // Record equality: only an idle connection opened with the same server, port, user,
            // credentials and TryPasswordFirst value matches.
            if (conn is { IsInUse: false } && connection_parameters == conn.Parameters)
            {
                connection = conn;
                connection.IsInUse = true;

                return true;
            }
        }

        connection = null;

        return false;
    }

    private bool DropNextInactiveConnection()
    {
        // Iterates a copy because the list is changed inside the loop.
        foreach (var connection in new List<PooledConnection>(_connections))
        {
            if (connection is { IsInUse: false })
            {
                connection.Close();
                _connections.Remove(connection);

                return true;
            }
        }

        return false;
    }

    public void CleanupConnections()
    {
        // Monitor locks are reentrant, so calling this from Acquire while it already holds _locker
        // does not deadlock.
        lock (_locker)
        {
            var conns = new List<PooledConnection>(_connections);

            foreach (var conn in conns)
            {
                if (!conn.IsInUse)
                {
                    var alive = true;

                    try
                    {
                        // Only idle connections are checked; one that is disposed, past ExpiresAt
                        // or no longer connected is removed and closed.
                        if (conn.IsDisposed || DateTime.Now > conn.ExpiresAt)
                        {
                            alive = false;
                        }
                        else if (!conn.Instance.IsConnected)
                        {
                            alive = false;
                        }
                    }
                    catch (Exception e)
                    {
                        // A check that throws leaves alive true, so that connection stays in the
                        // list and the error is only logged.
                        _logger.LogWarning(e, e.ToString());
                    }

                    if (!alive)
                    {
                        try
                        {
                            _connections.Remove(conn);

                            _logger.LogInformation($"Removed connection. Count={_connections.Count}");

                            conn.Close();
                        }
                        catch (Exception e)
                        {
                            _logger.LogWarning(e, e.ToString());
                        }
                    }
                }
            }
        }
    }

    public bool IsDisposed => _isDisposed;

    private bool _isDisposed;

    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            _isDisposed = true;

            if (disposing)
            {
                // Each connection is disposed even if an earlier one throws; those errors are
                // discarded.
                foreach (var conn in _connections)
                {
                    try
                    {
                        conn.Dispose();
                    }
                    catch { }
                }
            }
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }
}
