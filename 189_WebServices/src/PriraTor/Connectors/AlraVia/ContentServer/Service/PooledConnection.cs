/*
 * Wraps one Session as an entry in a ConnectionPool and records its creation time and an expiry
 * fixed at 15 minutes later. Instance builds a new ContentServerClient over the shared session on
 * every access. The accessors throw once the wrapper is disposed. Dispose returns an in-use
 * wrapper to the pool, or closes it if the pool itself has been disposed. Close invalidates the
 * session on a best-effort basis and then marks the wrapper disposed.
 */
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Cws;
using Microsoft.Extensions.Logging;
using System;

namespace PriraTor.Connectors.AlraVia.ContentServer.Service
{
    internal class PooledConnection : IPooledConnection
    {
        private readonly ConnectionPool _pool;
        private readonly ContentServerClient _connection;
        private readonly Session _session;
        private readonly SessionParameters _parameters;
        private readonly ILogger _logger;

        public PooledConnection(ILogger logger, ConnectionPool pool, ContentServerClient connection, Session session, SessionParameters parameters)
        {
            _pool = pool ?? throw new ArgumentNullException(nameof(pool));
            _connection = connection ?? throw new ArgumentNullException(nameof(connection));
            _session = session ?? throw new ArgumentNullException(nameof(session));
            _parameters = parameters ?? throw new ArgumentNullException(nameof(parameters));
            // DateTime.Now gives local time, so a connection created at 10:00 expires at 10:15.
            CreatedAt = DateTime.Now;
            ExpiresAt = CreatedAt.AddMinutes(15);
            _logger = logger;
        }

        /// <summary>
        /// The session is built from the parameters first and the client over that session. Only
        /// pool and parameters are null-checked here.
        /// </summary>
        public static PooledConnection Create(ILogger logger, ConnectionPool pool, SessionParameters parameters)
        {
            if (pool == null)
                throw new ArgumentNullException(nameof(pool));
            if (parameters == null)
                throw new ArgumentNullException(nameof(parameters));

            var session = new Session(parameters);
            var connection = new ContentServerClient(logger, session);
            return new PooledConnection(logger, pool, connection, session, parameters);
        }

        public ContentServerClient Instance
        {
            get
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(nameof(PooledConnection));

                // Every read returns a separate client, and all of them share the same _session.
                return new ContentServerClient(_logger, _session);
            }
        }

        public Session Session
        {
            get
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(nameof(PooledConnection));

                return _session;
            }
        }

        public SessionParameters Parameters
        {
            get
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(nameof(PooledConnection));
                return _parameters;
            }
        }

        public bool IsInUse { get; set; }

        /// <summary>
        /// The first call invalidates the session and marks the wrapper disposed, and later calls
        /// do nothing. An exception from Invalidate is swallowed, so the wrapper is still marked
        /// disposed.
        /// </summary>
        public void Close()
        {
            if (!IsDisposed)
            {
                try
                {
                    // This runs before IsDisposed is set, so the Session getter does not throw.
                    // Reversing the two steps would raise ObjectDisposedException, which the empty
                    // catch would hide, and the session would never be invalidated.
                    Session.Invalidate();
                }
                catch { }

                IsDisposed = true;
            }
        }

        public DateTime CreatedAt { get; }

        public DateTime ExpiresAt { get; }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// A pool that is already disposed takes precedence and closes this wrapper. Otherwise only
        /// an in-use wrapper is released to the pool, and an idle wrapper of a live pool is left
        /// unchanged and not marked disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_pool.IsDisposed)
                    Close();
                else if (IsInUse)
                    _pool.Release(this);
            }
        }



    }
}
