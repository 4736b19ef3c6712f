/*
 * Wraps one logged-in ECM client so that a ConnectionPool can hand it out and take it back. Create
 * builds a client through the supplied factory and logs it in. On success it wraps the client; on
 * failure it disposes the client and throws PooledConnectionException. Each wrapper sets an expiry
 * fifteen minutes after it is created. While the pool is alive, Dispose returns an in-use
 * connection to the pool, and it only closes the client once the pool itself is disposed. Close
 * releases the client for good, after which Instance and Parameters throw.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Library
{
    #region Using Directives

    using Microsoft.Extensions.Logging;

    #endregion Using Directives

    internal class PooledConnection : IPooledConnection
    {
        private readonly ConnectionPool _pool;
        private readonly IEcmClient _connection;
        private readonly ConnectionParams _parameters;
        private readonly DateTime _createdAt;
        private readonly DateTime _expiresAt;
        private bool _isDisposed;

        public PooledConnection(
            ConnectionPool pool, IEcmClient connection, ConnectionParams parameters)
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
            // Expiry is fixed at construction in local time, 15 minutes after creation; for
            // example, a wrapper created at 10:00 expires at 10:15.
            _expiresAt = _createdAt.AddMinutes(15);
        }

        public static PooledConnection Create(
            ILogger logger,
            ConnectionPool pool, ConnectionParams parameters, ClientFactoryDelegate client_factory,
            IOAuthAuthenticationHandler? oauth_authentication_handler, ILoginDialogService? login_dialog_service)
        {
            if (pool == null)
            {
                throw new ArgumentNullException(nameof(pool));
            }

            if (parameters == null)
            {
                throw new ArgumentNullException(nameof(parameters));
            }

            IEcmClient client = client_factory(logger);

            EcmClientResult result = client.Login(
                parameters, oauth_authentication_handler, login_dialog_service);

            if (result.Success)
            {
                return new PooledConnection(pool, client, parameters);
            }
            else
            {
                // A failed login disposes the new client before throwing, so no unwrapped client
                // stays open; the status and message from Login go into the exception.
                client.Dispose();
                throw new PooledConnectionException(result.Status, result.ErrorMessage);
            }
        }

        public IEcmClient Instance
        {
            get
            {
                if (_isDisposed)
                {
                    throw new ObjectDisposedException(nameof(PooledConnection));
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
                    throw new ObjectDisposedException(nameof(PooledConnection));
                }

                return _parameters;
            }
        }

        public bool IsInUse { get; set; }

        /// <summary>
        /// Only the first call has an effect: it disposes the client, swallows any error, and marks
        /// the wrapper disposed. Later calls do nothing.
        /// </summary>
        public void Close()
        {
            if (!_isDisposed)
            {
                try
                {
                    _connection.Dispose();
                }
                catch
                {
                }

                _isDisposed = true;
            }
        }

        public DateTime CreatedAt
        {
            get
            {
                return _createdAt;
            }
        }

        public DateTime ExpiresAt
        {
            get
            {
                return _expiresAt;
            }
        }

        public bool IsDisposed
        {
            get
            {
                return _isDisposed;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only the disposing path acts. If the pool is already disposed, there is nowhere to
        /// return the connection, so it is closed. Otherwise an in-use connection is released back
        /// to the pool and stays open for reuse. A connection that is not in use is left untouched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_pool.IsDisposed)
                {
                    Close();
                }
                else if (IsInUse)
                {
                    _pool.Release(this);
                }
            }
        }
    }
}
