/*
 * Wraps one SFTP client handed out by a connection pool, recording a creation time and a fixed
 * fifteen-minute expiry, and blocking access once closed. Disposing a wrapper does not close it
 * while the pool is alive. An in-use wrapper is passed back to the pool's Release, and the
 * underlying client is closed only when the pool itself is already disposed.
 */
using System;
using Renci.SshNet;

namespace PriraTor.Connectors.Sftp.Library;

internal class PooledConnection : IPooledConnection
{
	private readonly ConnectionPool _pool;
	private readonly ISftpClient _connection;
	private readonly ConnectionOptions _parameters;

	private readonly DateTime _createdAt;
	private readonly DateTime _expiresAt;

	private bool _isDisposed;

	public PooledConnection(ConnectionPool pool, ISftpClient connection, ConnectionOptions parameters)
	{
		_pool = pool ?? throw new ArgumentNullException(nameof(pool));
		_connection = connection ?? throw new ArgumentNullException(nameof(connection));
		_parameters = parameters ?? throw new ArgumentNullException(nameof(parameters));

		_createdAt = DateTime.Now;
		// Uses local clock time, so a wrapper created at 10:00 expires at 10:15.
		_expiresAt = _createdAt.AddMinutes( 15 );
	}

	public ISftpClient Instance
	{
		get
		{
			// After Close, neither the client nor the options can be reached through this wrapper.
			if (_isDisposed)
			{
				throw new ObjectDisposedException(nameof(PooledConnection));
			}

			return _connection;
		}
	}

	public ConnectionOptions Parameters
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

	public void Close()
	{
		if (!_isDisposed)
		{
			// Disposal errors are swallowed so the wrapper is still marked disposed.
			try
			{
				_connection.Dispose();
			}
			catch
			{
				// ignore
			}

			_isDisposed = true;
		}
	}
	
	
	public DateTime CreatedAt => _createdAt;
	public DateTime ExpiresAt => _expiresAt;
	public bool IsDisposed => _isDisposed;


	public void Dispose()
	{
		Dispose( true );
	}

	protected virtual void Dispose(bool disposing)
	{
		if (disposing)
		{
			// put back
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
