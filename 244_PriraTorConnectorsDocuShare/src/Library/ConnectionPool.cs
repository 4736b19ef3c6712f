/*
 * Keeps a bounded list of logged-on web clients so that callers with equal connection parameters
 * can reuse them. A semaphore sized to the pool limits how many entries are lent at once, and a
 * lock guards the shared list. Acquire waits for a slot, purges stale idle entries, then reuses a
 * matching idle entry or creates one, evicting an idle entry when the list is full. Disposing a
 * lent PooledConnection calls Release, which frees the slot. Once the pool itself is disposed,
 * disposing an entry closes its client instead.
 */
namespace PriraTor.Connectors.DocuShare.Library;

using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Extensions.Logging;

/// <summary>
/// Wraps one connected client with its parameters and a lifetime fixed at construction. The pool
/// sets and clears IsInUse.
/// </summary>
class PooledConnection : IPooledConnection
{
    private readonly ConnectionPool _pool;
    private readonly IWebClient     _connection;
    private readonly ConnectionParams _parameters;
    private readonly DateTime       _createdAt;
    private readonly DateTime       _expiresAt;
    private readonly ILogger        _logger;
    /// <summary>
    /// Set only by Close. Dispose alone does not set it, so a released entry stays reusable.
    /// </summary>
    private bool                    _isDisposed;

    public PooledConnection(ILogger logger, ConnectionPool pool, IWebClient connection, ConnectionParams parameters)
    {
        _pool       = pool ?? throw new ArgumentNullException( nameof(pool) );
        _connection = connection ?? throw new ArgumentNullException( nameof(connection) );
        _parameters = parameters ?? throw new ArgumentNullException( nameof(parameters) );
        _createdAt  = DateTime.Now;
        // Expiry is not extended on reuse. An entry created at minute 0 is dropped by the first
        // idle cleanup after minute 15.
        _expiresAt = _createdAt.AddMinutes( 15 );
        _logger    = logger;
    }

    /// <summary>
    /// Connects a new WebClient before wrapping it. On any status other than OK, the client is
    /// disposed and a PooledConnectionException carrying that status is thrown, so callers never
    /// receive an unconnected entry.
    /// </summary>
    public static PooledConnection Create(ILogger logger, ConnectionPool pool, ConnectionParams parameters)
    {
        if( pool == null )
        {
            throw new ArgumentNullException( nameof(pool) );
        }

        if( parameters == null )
        {
            throw new ArgumentNullException( nameof(parameters) );
        }

        var connection = new WebClient( logger );

        var result = connection.Connect( parameters );

        if( result == ConnectStatus.OK )
        {
            return new PooledConnection( logger, pool, connection, parameters );
        }

        connection.Dispose();

        throw new PooledConnectionException( result, "Unable to connect to DocuShare" );
    }

    /// <summary>
    /// Throws once Close has run, so a closed entry cannot hand out its client.
    /// </summary>
    public IWebClient Instance
    {
        get
        {
            if( _isDisposed )
            {
                throw new ObjectDisposedException( "PooledConnection" );
            }

            return _connection;
        }
    }

    public ConnectionParams Parameters
    {
        get
        {
            if( _isDisposed )
            {
                throw new ObjectDisposedException( "PooledConnection" );
            }

            return _parameters;
        }
    }

    public bool IsInUse { get; set; }

    /// <summary>
    /// Closing twice does nothing. The client is disposed once, any error from it is ignored, and
    /// the entry is then marked disposed.
    /// </summary>
    public void Close()
    {
        if( _isDisposed )
        {
            return;
        }

        try
        {
            _connection.Dispose();
        }
        catch
        {
            // swallow
        }

        _isDisposed = true;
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
        Dispose( true );
    }

    /// <summary>
    /// While the pool is alive, Dispose means giving the entry back. An in-use entry is released
    /// and its client stays open, while an idle entry is left alone, so a second Dispose does not
    /// free a semaphore slot twice. After the pool is disposed, Dispose closes the client.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if( disposing )
        {
            if( _pool.IsDisposed  )
            {
                Close();
            }
            else if( IsInUse )
            {
                _pool.Release( this );
            }
        }
    }
}

class ConnectionPool : IDisposable
{
    private readonly IList<PooledConnection>   _connections;
    /// <summary>
    /// Caps the list length and also seeds the semaphore count.
    /// </summary>
    private readonly int            _size;
    private readonly object         _locker;
    /// <summary>
    /// Counts free slots. Each successful Acquire holds one until Release.
    /// </summary>
    private readonly Semaphore      _sync;
    private bool                    _isDisposed;
    
    public ConnectionPool(int size)
    {
        _connections  = new List<PooledConnection>();
        _size   = size;
        _locker = new object();
        _sync   = new Semaphore( _size, _size );
    }

    public IPooledConnection Acquire(ILogger logger, ConnectionParams parameters)
    {
        if( IsDisposed )
        {
            throw new ObjectDisposedException( "Connection pool is disposed" );
        }

        // Waits without timeout, outside the lock, so a blocked caller does not hold the lock that
        // Release takes for closed entries.
        _sync.WaitOne();

        try
        {
            lock( _locker )
            {
                // Removes expired, closed or disconnected idle entries before matching. The nested
                // lock inside is re-entered by the same thread.
                CleanupConnections( logger );

                if( SelectAvailableConnection( parameters, out var connection ) )
                {
                    connection.IsInUse = true;

                    logger.LogInformation( $"Using existing connection: Server={connection.Instance.ServerUrl} UserID={connection.Instance.LoggedInUserName}" );

                    return connection;
                }

                // When the list is full, the first idle entry is closed to make room. For example,
                // with size 2, two idle entries for parameters A and a request for B, one A entry
                // is replaced by a new B entry.
                if( _connections.Count >= _size && !DropNextInactiveConnection() )
                {
                    throw new Exception( "Connection Pool has no available connections" );
                }

                // Create throws if the connection fails. The catch below then gives the slot back.
                connection = PooledConnection.Create( logger, this, parameters );
                connection.IsInUse = true;

                _connections.Add( connection );

                logger.LogInformation( $"Added new connection. Count={_connections.Count}" );

                return connection;
            }
        }
        catch
        {
            // Any failure returns the slot so the free count stays accurate. On success the slot
            // is held until Release.
            _sync.Release();
            throw;
        }
    }

    /// <summary>
    /// Called from PooledConnection.Dispose. Closed entries leave the list and others stay for
    /// reuse. It always frees one slot, so each Acquire needs exactly one Release.
    /// </summary>
    public void Release(PooledConnection connection)
    {
        if( connection.IsDisposed )
        {
            lock( _locker )
            {
                _connections.Remove( connection );
            }
        }

        connection.IsInUse = false;
        _sync.Release();
    }

    /// <summary>
    /// Returns the first idle entry whose parameters match and marks it in use. Entries are
    /// appended, so older ones are preferred.
    /// </summary>
    private bool SelectAvailableConnection(ConnectionParams connection_parameters, out PooledConnection connection)
    {
        foreach( var connection2 in _connections )
        {
            if( !connection2.IsInUse && connection_parameters.EqualTo( connection2.Parameters ) )
            {
                connection         = connection2;
                connection.IsInUse = true;

                return true;
            }
        }

        connection = null;

        return false;
    }

    /// <summary>
    /// Iterates a copy so the entry can be removed mid-loop. The caller already holds the lock.
    /// </summary>
    private bool DropNextInactiveConnection()
    {
        var inactive_connections = new List<PooledConnection>( _connections );

        foreach( var connection in inactive_connections )
        {
            if( !connection.IsInUse )
            {
                connection.Close();

                _connections.Remove( connection );

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// In-use entries are skipped, so a borrower's client is never closed under it. If a check
    /// throws, the error is only logged and is_valid stays true, so the entry is kept.
    /// </summary>
    public void CleanupConnections(ILogger logger)
    {
        lock( _locker )
        {
            foreach( var connection in new List<PooledConnection>( _connections ) )
            {
                if( connection.IsInUse )
                {
                    continue;
                }

                var is_valid = true;

                try
                {
                    // The disposed test comes first because Instance would throw on a closed
                    // entry.
                    if( connection.IsDisposed || DateTime.Now > connection.ExpiresAt )
                    {
                        is_valid = false;
                    }
                    else if( !connection.Instance.IsConnected )
                    {
                        is_valid = false;
                    }
                }
                catch( Exception e )
                {
                    logger.LogWarning( e, e.ToString() );
                }

                if( is_valid )
                {
                    continue;
                }

                try
                {
                    // Removed before closing, so the entry is out of the list even if Close fails.
                    _connections.Remove( connection );

                    logger.LogInformation( $"Removed connection. Count={_connections.Count}" );

                    connection.Close();
                }
                catch( Exception e )
                {
                    logger.LogWarning( e, e.ToString() );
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
        if( !_isDisposed )
        {
            // Set first so that Acquire rejects new callers. Each entry's Dispose then sees the
            // pool disposed and closes its client, whether in use or not.
            _isDisposed = true;

            if( disposing )
            {
                foreach( var connection in _connections )
                {
                    try
                    {
                        connection.Dispose();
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
        Dispose( true );
    }
}
