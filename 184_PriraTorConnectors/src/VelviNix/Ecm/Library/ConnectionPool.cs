// Written for the build: the service connector's pool of logged-in ECM clients (PooledConnection's owner).
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.VelviNix.Ecm.Library
{
    /// <summary>
    /// Hands out logged-in clients per connection parameters, at most size at a time; an idle client
    /// with equal parameters is reused until it expires.
    /// </summary>
    internal class ConnectionPool : IDisposable
    {
        /// <summary>
        /// Every client the pool holds, idle or in use; all access goes through _locker.
        /// </summary>
        private readonly List<PooledConnection> _connections = new();
        private readonly int _size;
        private readonly ClientFactoryDelegate _clientFactory;
        private readonly object _locker = new();
        /// <summary>
        /// Counts free slots: it starts at size, Acquire takes one, and Release or a failed Acquire
        /// gives it back, so at most size connections are in use at once.
        /// </summary>
        private readonly SemaphoreSlim _sync;
        private bool _isDisposed;

        public ConnectionPool(int size, ClientFactoryDelegate client_factory)
        {
            _size = size;
            _clientFactory = client_factory ?? throw new ArgumentNullException(nameof(client_factory));
            _sync = new SemaphoreSlim(size, size);
        }

        public bool IsDisposed => _isDisposed;

        public IPooledConnection Acquire(ILogger logger, ConnectionParams parameters,
            IOAuthAuthenticationHandler? oauth_authentication_handler, ILoginDialogService? login_dialog_service)
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException(nameof(ConnectionPool));
            }

            // Blocks with no timeout until a slot is free; every connection returned must later go
            // through Release or the slot is lost.
            _sync.Wait();

            try
            {
                lock (_locker)
                {
                    // Idle clients that are disposed, past ExpiresAt (local time) or no longer
                    // connected are closed and dropped; ToList lets the loop remove items while it
                    // iterates.
                    foreach (var c in _connections.ToList())
                    {
                        if (!c.IsInUse && (c.IsDisposed || DateTime.Now > c.ExpiresAt || !c.Instance.IsConnected))
                        {
                            _connections.Remove(c);
                            c.Close();
                        }
                    }

                    // Only an idle client whose parameters are Equal is reused, and it keeps its
                    // original expiry.
                    var existing = _connections.FirstOrDefault(c => !c.IsInUse && parameters.Equals(c.Parameters));

                    if (existing != null)
                    {
                        existing.IsInUse = true;
                        return existing;
                    }

                    // When the list is full, the first idle client is closed to make room,
                    // whatever its parameters; if every client is in use the call fails.
                    if (_connections.Count >= _size)
                    {
                        var idle = _connections.FirstOrDefault(c => !c.IsInUse);

                        if (idle == null)
                        {
                            throw new InvalidOperationException("Connection Pool has no available connections");
                        }

                        _connections.Remove(idle);
                        idle.Close();
                    }
                }

                // Logging in may take a while; it is done outside the lock.
                var connection = PooledConnection.Create(logger, this, parameters, _clientFactory,
                    oauth_authentication_handler, login_dialog_service);
                // Marked in use before it is published to the list, so no other caller can pick it
                // as idle.
                connection.IsInUse = true;

                lock (_locker)
                {
                    _connections.Add(connection);
                }

                return connection;
            }
            catch
            {
                // Any failure after Wait hands the slot back before rethrowing.
                _sync.Release();
                throw;
            }
        }

        public void Release(PooledConnection connection)
        {
            lock (_locker)
            {
                // A disposed client is dropped here, while an open one stays for reuse.
                if (connection.IsDisposed)
                {
                    _connections.Remove(connection);
                }

                connection.IsInUse = false;
            }

            _sync.Release();
        }

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            // Set before closing, so later Acquire calls throw ObjectDisposedException.
            _isDisposed = true;

            lock (_locker)
            {
                foreach (var c in _connections)
                {
                    c.Close();
                }

                _connections.Clear();
            }
        }
    }
}
