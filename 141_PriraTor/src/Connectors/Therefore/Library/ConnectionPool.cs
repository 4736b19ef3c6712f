/*
 * Keeps a bounded set of open Therefore client connections and hands them out per set of
 * credentials. Acquire first waits on a semaphore that holds one slot per pool entry. Then, under
 * a lock, it drops idle connections that are expired, disposed or disconnected, and reuses an idle
 * one whose parameters equal the request. Failing that it opens a new one, evicting an idle
 * connection if the list is full. Callers get a PooledConnectionLease; disposing it marks the
 * connection idle and frees the slot, or closes the connection once the pool itself is disposed.
 */
using PriraTor.Connectors.Therefore.Library.COM;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading;

namespace PriraTor.Connectors.Therefore.Library
{
    /// <summary>
    /// Raised by PooledConnection.Create when the client fails to connect, carrying the connection
    /// result's error text.
    /// </summary>
    internal class PooledConnectionException : Exception
    {
        public string ErrorMessage { get; }

        public PooledConnectionException(
            string error_message = "")
            : base(error_message)
        {
            ErrorMessage = error_message;
        }
    }

    internal class PooledConnection
        : IPooledConnection
    {
        private readonly ConnectionPool _pool;
        private readonly IThereforeClient _connection;
        private readonly ConnectionParams _parameters;
        private readonly DateTime _createdAt;
        private readonly DateTime _expiresAt;
        private ILogger _logger;
        /// <summary>
        /// Set only by Close; after that Instance and Parameters throw ObjectDisposedException.
        /// </summary>
        private bool _isDisposed;

        public PooledConnection(
            ILogger logger,
            ConnectionPool pool,
            IThereforeClient connection,
            ConnectionParams parameters)
        {
            if (pool == null)
            {
                throw new ArgumentNullException(nameof(pool));
            }

            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            _pool = pool;
            _connection = connection;
            _parameters = parameters;
            _createdAt = DateTime.Now;
            // Lifetime is fixed from creation, not from last use: a connection made at minute 0
            // counts as expired from minute 15. CleanupConnections acts on that only while it is
            // idle.
            _expiresAt = _createdAt.AddMinutes(15);
            _logger = logger;
        }

        public static PooledConnection Create(ILogger logger, ConnectionPool pool, ConnectionParams parameters)
        {
            if (pool == null)
            {
                throw new ArgumentNullException(nameof(pool));
            }

            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            var client = new ThereforeClient(logger);

            var result = client.Connect(parameters);

            // Both checks are needed: a result that reports success but carries false is also
            // treated as a failed connection.
            if (result.Success && result.Value == true)
            {
                // Successful connection                             
                return new PooledConnection(logger, pool, client, parameters);
            }

            // Failed to connect
            client.Disconnect();
            // The client is disconnected before throwing, so a failed attempt keeps no session;
            // Acquire's catch then gives back the semaphore slot.
            throw new PooledConnectionException(result.ErrorMessage);
        }

        public IThereforeClient Instance
        {
            get
            {
                if (_isDisposed)
                {
                    throw new ObjectDisposedException("PooledConnection");
                }

                return _connection;
            }
        }

        public ConnectionParams Parameters
        {
            get
            {
                if (_isDisposed)
                {
                    throw new ObjectDisposedException("PooledConnection");
                }

                return _parameters;
            }
        }

        /// <summary>
        /// Set and cleared by ConnectionPool under its lock; an in-use connection is skipped by
        /// reuse, eviction and cleanup.
        /// </summary>
        public bool IsInUse { get; set; }

        /// <summary>
        /// Disconnect errors are swallowed so closing still marks the connection disposed; a second
        /// call does nothing.
        /// </summary>
        public void Close()
        {
            if (!_isDisposed)
            {
                try
                {
                    _connection.Disconnect();
                }
                catch
                {
                    /* ignored */
                }

                _isDisposed = true;
            }
        }

        public DateTime CreatedAt
        {
            get { return _createdAt; }
        }

        public DateTime ExpiresAt
        {
            get { return _expiresAt; }
        }

        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// While the pool is alive, disposing does not disconnect; the connection goes back to the
        /// pool for reuse. It closes only once the pool has been disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_pool.IsDisposed)
                {
                    Close();
                    return;
                }

                _pool.Release(this);
            }
        }
    }

    /// <summary>
    /// One caller's hold on a pooled connection. Disposing it a second time does nothing, so it
    /// cannot hand back the connection after the pool has given it to another caller.
    /// </summary>
    internal class PooledConnectionLease
        : IPooledConnection
    {
        private PooledConnection _connection;

        public PooledConnectionLease(PooledConnection connection)
        {
            _connection = connection;
        }

        public IThereforeClient Instance
        {
            get { return (_connection ?? throw new ObjectDisposedException("PooledConnection")).Instance; }
        }

        public ConnectionParams Parameters
        {
            get { return (_connection ?? throw new ObjectDisposedException("PooledConnection")).Parameters; }
        }

        public void Dispose()
        {
            // Interlocked.Exchange clears the field atomically, so even two concurrent disposals
            // pass the connection on exactly once.
            Interlocked.Exchange(ref _connection, null)?.Dispose();
        }
    }

    internal class ConnectionPool
        : IDisposable
    {
        /// <summary>
        /// Guarded by _locker; holds both idle and in-use connections.
        /// </summary>
        private readonly IList<PooledConnection> _connections;
        private readonly int _size;
        private readonly object _locker;
        /// <summary>
        /// Counts free slots: one is taken per lease and returned by Release, so at most _size
        /// leases are out at once.
        /// </summary>
        private readonly Semaphore _sync;
        private bool _isDisposed;

        public ConnectionPool(int size)
        {
            _connections = new List<PooledConnection>();
            _size = size;
            _locker = new object();
            // Initial and maximum count both equal size; Semaphore rejects a maximum below 1, so a
            // size of 0 throws here.
            _sync = new Semaphore(_size, _size);
        }

        /// <summary>
        /// The form the service connector creates the pool in: at most maxSize connections.
        /// </summary>
        public ConnectionPool(uint maxSize)
            : this((int)maxSize)
        {
        }

        public IPooledConnection Acquire(ILogger logger, ConnectionParams parameters)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Connection pool is disposed");
            }

            // Blocks with no timeout while all slots are leased; the wait is outside the lock so
            // blocked callers do not stop Release from running.
            _sync.WaitOne();

            try
            {
                lock (_locker)
                {
                    // Monitor locks are re-entrant, so the nested lock CleanupConnections takes on
                    // _locker from this thread does not deadlock.
                    CleanupConnections(logger);

                    // ConnectionParams is a record, so this match compares Username and Password
                    // by value: a request with the same pair reuses an idle connection even when
                    // it is a different object.
                    if (SelectAvailableConnection(parameters, out var connection))
                    {
                        connection.IsInUse = true;
                        logger.LogInformation("Using existing connection: UserID=" + connection.Instance.Username);
                        return new PooledConnectionLease(connection);
                    }

                    // Reached when no idle connection matches. When the list is full, its first
                    // idle connection is closed to make room. Example: with size 2, one busy
                    // connection and one idle one for user A, a request for user B closes A's idle
                    // connection and opens one for B.
                    if (_connections.Count >= _size && !DropNextInactiveConnection())
                    {
                        throw new Exception("Connection Pool has no available connections");
                    }

                    connection = PooledConnection.Create(logger, this, parameters);
                    connection.IsInUse = true;
                    _connections.Add(connection);
                    logger.LogInformation("Added new connection. Count=" + _connections.Count);
                    return new PooledConnectionLease(connection);
                }
            }
            catch
            {
                // Any failure, a failed connect included, gives the slot back before rethrowing so
                // the pool does not lose capacity.
                _sync.Release();
                throw;
            }
        }

        public void Release(PooledConnection connection)
        {
            lock (_locker)
            {
                // A connection that is not in use has already been handed back, so its slot is
                // not released a second time.
                if (!connection.IsInUse)
                {
                    return;
                }

                // A connection closed while leased is removed instead of being kept for reuse.
                if (connection.IsDisposed)
                {
                    _connections.Remove(connection);
                }

                connection.IsInUse = false;
            }

            // The slot is freed after the connection is marked idle and outside the lock, so a
            // waiting Acquire can find it at once.
            _sync.Release();
        }

        private bool SelectAvailableConnection(ConnectionParams connection_parameters,
                                               out PooledConnection connection)
        {
            foreach (PooledConnection c in _connections)
            {
                if (!c.IsInUse && connection_parameters == c.Parameters)
                {
                    connection = c;
                    connection.IsInUse = true;
                    return true;
                }
            }

            connection = default;
            return false;
        }

        private bool DropNextInactiveConnection()
        {
            // Iterates over a copy because the list is changed inside the loop.
            foreach (PooledConnection c in new List<PooledConnection>(_connections))
            {
                if (!c.IsInUse)
                {
                    c.Close();
                    _connections.Remove(c);
                    return true;
                }
            }

            return false;
        }

        public void CleanupConnections(ILogger logger)
        {
            lock (_locker)
            {
                foreach (PooledConnection c in new List<PooledConnection>(_connections))
                {
                    if (c.IsInUse)
                    {
                        continue;
                    }

                    bool is_connected = true;

                    // Check if the connection is still valid
                    try
                    {
                        // Disposal and expiry are checked before asking the client whether it is
                        // connected. An exception during these checks is logged and the connection
                        // is kept.
                        if (c.IsDisposed || DateTime.Now > c.ExpiresAt)
                        {
                            is_connected = false;
                        }
                        else if (!c.Instance.IsConnected)
                        {
                            is_connected = false;
                        }
                    }
                    catch (Exception e)
                    {
                        logger.LogWarning(e, e.ToString());
                    }

                    if (!is_connected)
                    {
                        try
                        {
                            // Remove any invalid connections from the pool
                            _connections.Remove(c);
                            // The entry is removed before Close runs, so it leaves the pool
                            // whatever Close does.
                            logger.LogInformation($"Removed connection. Count={_connections.Count}");
                            c.Close();
                        }
                        catch (Exception e)
                        {
                            logger.LogWarning(e, e.ToString());
                        }
                    }
                }
            }
        }

        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                // Set first so the connections disposed below see the pool as disposed and close
                // themselves instead of calling Release.
                _isDisposed = true;

                if (disposing)
                {
                    foreach (PooledConnection c in _connections)
                    {
                        try
                        {
                            c.Dispose();
                        }
                        catch
                        {
                            /* ignored */
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
