/*
 * Hands out pooled client sessions, reusing an idle session whose settings match the request and
 * otherwise opening a new one. A semaphore sized to the pool limits how many connections can be
 * held at once, and a lock guards the list of wrappers. Acquire takes a semaphore slot, prunes
 * dead or expired idle entries, then reuses or creates a wrapper. Disposing that wrapper calls
 * Release, which frees the slot again.
 */
using Microsoft.Extensions.Logging;

using System;
using System.Collections.Generic;
using System.Threading;

namespace PriraTor.Connectors.Laserfiche.Library
{
	internal class ConnectionPool : IDisposable
	{
		/// <summary>
		/// Every wrapper this pool created, idle or in use; Acquire, Release and cleanup change it
		/// only while holding _locker.
		/// </summary>
		private readonly IList<ConnectionWrapper> _connections;
		private readonly int _size;
		private readonly object _locker;
		/// <summary>
		/// Starts with _size free slots; each successful Acquire keeps one until Release, so at
		/// most _size connections are out at once.
		/// </summary>
		private readonly Semaphore _sync;

		private bool _isDisposed;



		public ConnectionPool(int size)
		{
			_connections = new List<ConnectionWrapper>();
			_size = size;
			_locker = new object();
			_sync = new Semaphore(_size, _size);
		}

		public IPooledConnection Acquire(ILogger logger, ConnectionSettings parameters)
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException("Connection pool is disposed");
			}

			// Waits with no timeout. With size 3 and three connections out, a fourth caller blocks
			// here until one is released.
			_sync.WaitOne();

			try
			{
				lock (_locker)
				{
					CleanupConnections(logger);

					ConnectionWrapper connection;

					if (SelectAvailableConnection(parameters, out connection))
					{
						connection.IsInUse = true;
						connection.Logger = logger;

						logger.LogInformation($"Using existing connection: Server='{connection.Instance.ServerName}' UserId='{connection.Instance.UserName}'");

						return connection;
					}

					// Example: with size 2, two idle sessions for server A and a request for
					// server B, the first idle one is closed and removed to make room for the new
					// one.
					if (_connections.Count >= _size)
					{
						if (!DropNextInactiveConnection())
						{
							throw new Exception("Connection Pool has no available connections");
						}
					}

					connection = ConnectionWrapper.Create(logger, this, parameters);
					connection.IsInUse = true;

					_connections.Add(connection);

					logger.LogInformation($"Added new connection. Count={_connections.Count}");

					return connection;
				}
			}
			catch (Exception)
			{
				// Any failure after the wait hands the slot back; otherwise each failed Acquire
				// would shrink the pool's capacity for good.
				_sync.Release();
				throw;
			}
		}

		/// <summary>
		/// A wrapper that was closed is dropped from the list so it is never offered again, while
		/// an open one stays for reuse; the logger may be null here.
		/// </summary>
		public void Release(ILogger logger, ConnectionWrapper connection)
		{
			if (connection.IsDisposed)
			{
				lock (_locker)
				{
					_connections.Remove(connection);
				}
			}

			connection.IsInUse = false;
			_sync.Release();

			try
			{
				if (logger != null)
				{
					logger.LogDebug("Released connection instance to pool");
				}
			}
			catch (ObjectDisposedException)
			{
			}
		}

		/// <summary>
		/// Takes the first idle wrapper in list order whose settings match by EqualTo.
		/// </summary>
		private bool SelectAvailableConnection(ConnectionSettings connection_parameters, out ConnectionWrapper connection)
		{
			foreach (var c in _connections)
			{
				if (c.IsInUse == false && connection_parameters.EqualTo(c.Parameters))
				{
					connection = c;
					connection.IsInUse = true;

					return true;
				}
			}

			connection = null;

			return false;
		}

		private bool DropNextInactiveConnection()
		{
			// Iterates over a copy because it removes from the list; only the first idle wrapper
			// is dropped.
			foreach (var c in new List<ConnectionWrapper>(_connections))
			{
				if (c.IsInUse == false)
				{
					c.Close();
					_connections.Remove(c);

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// An idle wrapper is removed and closed if it is closed already, past ExpiresAt or no
		/// longer connected. If a check throws, the wrapper stays in the list.
		/// </summary>
		public void CleanupConnections(ILogger logger)
		{
			lock (_locker)
			{
				foreach (var c in new List<ConnectionWrapper>(_connections))
				{
					// Don't cleanup active connections
					if (c.IsInUse == true)
					{
						continue;
					}

					var b = true;

					try
					{
						c.Logger = logger;

						// Check if we need to remove dead or expired connection
						if (c.IsDisposed || DateTime.Now > c.ExpiresAt)
						{
							b = false;
						}
						else if (!c.Instance.IsConnected)
						{
							b = false;
						}
					}
					catch (Exception e)
					{
						logger.LogWarning(e, e.ToString());
					}

					if (b)
					{
						continue;
					}

					try
					{
						_connections.Remove(c);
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

		public bool IsDisposed
		{
			get { return _isDisposed; }
		}

		protected virtual void Dispose(bool disposing)
		{
			if (_isDisposed)
			{
				return;
			}

			// Set before the loop so repeated calls and later Acquire calls stop early. Each
			// wrapper then sees a disposed pool and closes its session instead of releasing to the
			// pool.
			_isDisposed = true;

			if (disposing)
			{
				foreach (var c in _connections)
				{
					try
					{
						c.Dispose();
					}
					catch
					{
						// Do nothing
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
