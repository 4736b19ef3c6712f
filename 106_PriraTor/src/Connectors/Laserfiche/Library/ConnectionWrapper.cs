/*
 * Wraps one client session with the settings it was opened with, an in-use flag the pool reads and
 * a lifetime fixed at creation. Disposing the wrapper returns it to its pool, or closes the
 * session once the pool itself is disposed.
 */
using System;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Laserfiche.Library
{
	internal class ConnectionWrapper : IPooledConnection, IDisposable
	{
		private readonly ConnectionPool _pool;
		private readonly ILaserficheClient _connection;
		private readonly ConnectionSettings _parameters;
		private readonly DateTime _createdAt;
		private readonly DateTime _expiresAt;
		private ILogger _logger;
		private bool _isDisposed;

		public ConnectionWrapper(ILogger context, ConnectionPool pool, ILaserficheClient connection, ConnectionSettings connection_settings)
		{
			if (pool == null)
			{
				throw new ArgumentNullException("pool");
			}

			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}

			if (connection_settings == null)
			{
				throw new ArgumentNullException("connection_settings");
			}

			_pool = pool;
			_connection = connection;
			_parameters = connection_settings;

			_createdAt = DateTime.Now;
			// Expiry is not extended by use. A wrapper created at minute 0 is removed by
			// CleanupConnections at its first idle check after minute 15.
			_expiresAt = _createdAt.AddMinutes(15);

			Logger = context;
		}

		public static ConnectionWrapper Create(ILogger logger, ConnectionPool pool, ConnectionSettings parameters)
		{
			if (pool == null)
			{
				throw new ArgumentNullException("pool");
			}

			if (parameters == null)
			{
				throw new ArgumentNullException("parameters");
			}

			// If opening the session throws, the exception reaches Acquire, which returns the
			// semaphore slot.
			var connection = SessionManager.CreateSession(logger, parameters);

			return new ConnectionWrapper(logger, pool, connection, parameters);
		}

		public ILogger Logger
		{
			get
			{
				return _logger;
			}
			set
			{
				// Also passes the logger to the client, so its logging goes to whoever borrowed
				// the connection last; the pool sets this on reuse and during cleanup.
				_logger = value;
				_connection.Logger = value;
			}
		}

		public ILaserficheClient Instance
		{
			get
			{
				if (_isDisposed)
				{
					throw new ObjectDisposedException("ConnectionWrapper");
				}

				return _connection;
			}
		}

		public ConnectionSettings Parameters
		{
			get
			{
				if (_isDisposed)
				{
					throw new ObjectDisposedException("ConnectionWrapper");
				}

				return _parameters;
			}
		}

		public bool IsInUse { get; set; }

		/// <summary>
		/// Disconnect errors are swallowed, and the wrapper is marked disposed either way, after
		/// which Instance and Parameters throw.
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
					// Do nothing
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

		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
			{
				return;
			}

			if (_pool.IsDisposed)
			{
				Close();
			}
			else
			{
				lock (this)
				{
					// A wrapper that is not in use returns here, so a second Dispose does not
					// release the pool's semaphore twice.
					if (!IsInUse)
					{
						return;
					}

					IsInUse = false;
				}

				_pool.Release(Logger, this);
			}
		}
	}
}
