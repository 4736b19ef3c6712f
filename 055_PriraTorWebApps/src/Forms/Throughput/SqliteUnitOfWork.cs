/*
 * Wraps one SQLite connection and at most one transaction, which GetOrBeginTransaction begins
 * lazily and reuses on repeat calls. Commit or Rollback ends that transaction and clears it, so
 * the next call starts a new one; calling either with no transaction open throws.
 */
using System.Data;
using Microsoft.Data.Sqlite;

namespace PriraTor.WebApps.Forms.Throughput;

internal class SqliteUnitOfWork : IUnitOfWork, IDisposable
{
    public SqliteUnitOfWork(string connectionString)
    {
        _connection = new SqliteConnection(connectionString);
    }

    public Task Commit()
    {
        _transaction!.Commit();
        _transaction.Dispose();
        _transaction = null;
        return Task.CompletedTask;
    }

    public Task Rollback()
    {
        _transaction!.Rollback();
        _transaction.Dispose();
        _transaction = null;
        return Task.CompletedTask;
    }

    public IDbConnection Connection => _connection;

    public Task<IDbTransaction?> GetOrBeginTransaction()
    {
        // The connection is opened only if it is closed and no transaction exists yet.
        if (_transaction == null && _connection.State != ConnectionState.Open)
            _connection.Open();

        _transaction ??= _connection.BeginTransaction();

        return Task.FromResult<IDbTransaction?>(_transaction);
    }

    public void Dispose()
    {
        _transaction?.Dispose();
        _connection?.Dispose();
    }

    private SqliteTransaction? _transaction;
    private readonly SqliteConnection _connection;
}
