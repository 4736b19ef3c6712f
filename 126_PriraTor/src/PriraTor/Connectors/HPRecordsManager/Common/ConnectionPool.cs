/*
 * Limits how many connections can be open at once with a semaphore of max_size slots, and keeps
 * released connections in an idle list for reuse. Acquire takes a slot, then reuses an idle
 * connection with equal parameters or opens a new one. Release stamps the connection, puts it back
 * in the idle list and frees its slot. Cleanup closes idle connections past the timeout. The idle
 * list is the only shared mutable state, and every access to it takes its lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.HPRecordsManager.Common
{
    /// <summary>
    /// Holds at most <c>max_size</c> connections; released ones are handed out again for equal parameters and closed
    /// by <see cref="Cleanup"/> once idle longer than the connection timeout.
    /// </summary>
    internal sealed class ConnectionPool : IDisposable
    {
        private readonly TimeSpan _connectionTimeout;
        private readonly SemaphoreSlim _slots;
        private readonly List<Connection> _idle = new List<Connection>();

        public ConnectionPool(int max_size, TimeSpan connection_timeout)
        {
            _connectionTimeout = connection_timeout;
            _slots = new SemaphoreSlim(max_size, max_size);
        }

        public Connection Acquire(ILogger logger, ConnectionParameters parameters, TimeSpan wait)
        {
            // If no slot frees up within the wait, the method throws before taking a slot, so
            // there is nothing to give back.
            if (!_slots.Wait(wait))
                throw new TimeoutException($"No connection became free within {wait.TotalSeconds} seconds.");

            try
            {
                lock (_idle)
                {
                    // The match uses the == operator of ConnectionParameters, and the first idle
                    // match wins.
                    var idle = _idle.FirstOrDefault(c => c.Parameters == parameters);
                    if (idle != null)
                    {
                        _idle.Remove(idle);
                        return idle;
                    }
                }

                logger.LogDebug($"Opening connection to database '{parameters.DatabaseId}'");
                return Connection.Create(logger, parameters);
            }
            catch
            {
                // The slot is given back if opening the connection throws, so a failed open does
                // not lower the pool's capacity for good.
                _slots.Release();
                throw;
            }
        }

        public void Release(ILogger logger, Connection connection)
        {
            if (connection == null)
                return;

            // The release time is stamped in UTC; Cleanup measures idle age from this value.
            connection.ReleasedAt = DateTime.UtcNow;
            lock (_idle)
                _idle.Add(connection);
            _slots.Release();
        }

        public void Cleanup(ILogger logger)
        {
            lock (_idle)
            {
                // ToList takes a snapshot, because Close removes items from _idle while the loop
                // runs.
                foreach (var connection in _idle.Where(c => DateTime.UtcNow - c.ReleasedAt > _connectionTimeout).ToList())
                    Close(logger, connection);
            }
        }

        private void Close(ILogger logger, Connection connection)
        {
            _idle.Remove(connection);
            logger.LogDebug($"Closing connection to database '{connection.Parameters.DatabaseId}'");
            connection.Dispose();
        }

        public void Dispose()
        {
            lock (_idle)
            {
                foreach (var connection in _idle)
                    connection.Dispose();
                _idle.Clear();
            }
        }
    }
}
