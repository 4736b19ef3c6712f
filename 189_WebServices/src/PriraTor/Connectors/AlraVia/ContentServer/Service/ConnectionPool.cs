/*
 * Hands out reusable content-server connections, capped at the size given to the constructor.
 * Acquire first blocks on a counting semaphore. Then, under a lock, it prunes idle connections
 * that are disposed, past ExpiresAt or no longer authenticated, and reuses an idle connection
 * whose SessionParameters match. Otherwise it creates a new one, evicting an idle connection with
 * any parameters when the list is full. Each successful Acquire must be paired with one Release,
 * which frees the semaphore slot and marks the connection idle. Acquire and CleanupConnections
 * change the list and the IsInUse flags while holding _locker.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace PriraTor.Connectors.AlraVia.ContentServer.Service
{
    internal class ConnectionPool : IDisposable
    {
        private readonly IList<PooledConnection> _connections;
        private readonly int _size;
        /// <summary>
        /// Guards _connections and the IsInUse flags during Acquire and cleanup; Monitor locks are
        /// reentrant, so CleanupConnections can take it again while Acquire already holds it.
        /// </summary>
        private readonly object _locker;
        /// <summary>
        /// Counts free slots, starting at _size, so at most _size callers hold a connection between
        /// Acquire and Release; e.g. with size 2, a third Acquire waits in WaitOne until one of the
        /// two holders calls Release.
        /// </summary>
        private readonly Semaphore _sync;

        /// <summary>
        /// Constructor
        /// </summary>
        public ConnectionPool(int size)
        {
            _connections = new List<PooledConnection>();
            _size = size;
            _locker = new object();
            _sync = new Semaphore(_size, _size);
        }

        /// <summary>
        /// Acquires a connection from the pool
        /// </summary>
        public IPooledConnection Acquire(ILogger logger, SessionParameters parameters)
        {
            // Checked before waiting so a disposed pool fails at once instead of taking a
            // semaphore slot.
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Connection pool is disposed");
            }

            // Wait to get access to a response
            _sync.WaitOne();

            try
            {
                lock (_locker)
                {
                    // Pruning runs before selection so an expired or unauthenticated idle
                    // connection is never handed out and its place in the list is freed.
                    CleanupConnections(logger);

                    // Attempt to reuse an existing connection
                    PooledConnection connection;
                    // Reuse needs a connection that is idle and whose parameters match by
                    // SessionParameters.EqualTo; the first match in list order wins.
                    if (SelectAvailableConnection(parameters, out connection))
                    {
                        connection.IsInUse = true;
                        var p = connection.Parameters;
                        logger.LogInformation($"Using existing connection: Server={p.ServerAddress} UserName={p.Username}");
                        return connection;
                    }

                    // Create a new connection
                    if (_connections.Count >= _size)
                    {
                        // Drop a response if there isn't any space
                        if (!DropNextInactiveConnection())
                        {
                            // Reached only when every listed connection is in use; the catch below
                            // returns the semaphore slot before this propagates.
                            throw new Exception("Connection Pool has no available connections");
                        }
                    }
                    // The slot taken by WaitOne stays held by the returned connection until the
                    // caller passes it to Release.
                    connection = PooledConnection.Create(logger, this, parameters);
                    connection.IsInUse = true;
                    _connections.Add(connection);
                    logger.LogInformation($"Added new connection. Count={_connections.Count}");
                    return connection;
                }
            }
            catch
            {
                // Any failure after WaitOne, including one from PooledConnection.Create, gives the
                // slot back before rethrowing, so a failed Acquire does not permanently shrink the
                // pool.
                _sync.Release();
                throw;
            }
        }

        /// <summary>
        /// Releases the connection back to the pool
        /// </summary>
        public void Release(PooledConnection connection)
        {
            // If the connection is disposed then we remove it from the collection and return
            if (connection.IsDisposed)
            {
                // A disposed connection cannot be reused, so it leaves the list here instead of
                // waiting for the next cleanup.
                lock (_locker)
                {
                    _connections.Remove(connection);
                }
            }

            connection.IsInUse = false;
            // Returns the slot taken by Acquire whether or not the connection was removed, keeping
            // the semaphore count balanced at one Release per successful Acquire.
            _sync.Release();
        }

        /// <summary>
        /// Attempts to locate a connection with no active requests based on the specified parameters
        /// </summary>
        private bool SelectAvailableConnection(SessionParameters session_parameters, out PooledConnection connection)
        {
            foreach (var c in _connections)
            {
                if (!(c.IsInUse) && session_parameters.EqualTo(c.Parameters))
                {
                    connection = c;
                    connection.IsInUse = true;
                    return true;
                }
            }

            connection = null;
            return false;
        }

        /// <summary>
        /// Called from Acquire while _locker is held; closes and removes the first idle connection
        /// in list order regardless of its parameters, and returns false when all are in use.
        /// </summary>
        private bool DropNextInactiveConnection()
        {
            // Iterates a copy because removing from the list being enumerated would throw.
            var copy = new List<PooledConnection>(_connections);
            foreach (var c in copy)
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

        /// <summary>
        /// Takes the lock itself, so it can also run outside Acquire; connections marked in use are
        /// never examined.
        /// </summary>
        public void CleanupConnections(ILogger logger)
        {
            lock (_locker)
            {
                var copy = new List<PooledConnection>(_connections);
                foreach (var c in copy)
                {
                    if (!c.IsInUse)
                    {
                        // If the checks below throw, valid stays true and the connection is kept
                        // until a later cleanup finds it invalid.
                        bool valid = true;
                        try
                        {
                            if (c.IsDisposed || DateTime.Now > c.ExpiresAt)
                            {
                                valid = false;
                            }
                            else
                            {
                                valid = c.Session.IsAuthenticated;
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.LogWarning(ex, ex.ToString());
                        }

                        if (!valid)
                        {
                            try
                            {
                                // Removed from the list before Close, so a connection whose Close
                                // throws is still dropped from the pool.
                                _connections.Remove(c);
                                logger.LogInformation($"Removed connection. Count={_connections.Count}");
                                c.Close();
                            }
                            catch (Exception ex)
                            {
                                logger.LogWarning(ex, ex.ToString());
                            }
                        }
                    }
                }
            }
        }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// The flag is set first so a repeated Dispose does nothing; each connection is disposed
        /// separately with its exceptions swallowed, so one failure does not stop the rest.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
                if (disposing)
                {
                    // Cleanup all connections
                    foreach (var c in _connections)
                    {
                        try
                        {
                            c.Dispose();
                        }
                        catch
                        {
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
