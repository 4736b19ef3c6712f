using System.Data.OleDb;

namespace PriraTor.Data.Windows.OleDb;

/// <summary>
/// Quotes identifiers using the quoting rules of the given OleDb connection; the connection is
/// borrowed and never disposed here.
/// </summary>
public class OleDbSqlIdentifierFormatter : ISqlIdentifierFormatter, IDisposable
{
    private readonly OleDbConnection _connection;
    private readonly OleDbCommandBuilder _commandBuilder;

    private bool _isDisposed;

    /// <summary>
    /// Initializes a new instance of OleDbSqlIdentifierFormatter
    /// </summary>
    /// <param name="connection"></param>
    public OleDbSqlIdentifierFormatter(OleDbConnection connection)
    {
        _connection = connection;
        _commandBuilder = new OleDbCommandBuilder();
    }
    
    /// <summary>
    /// Converts an unquoted identifier into a quoted identifier
    /// </summary>
    /// <param name="unquoted_identifier"></param>
    /// <returns></returns>
    public string Quote(string unquoted_identifier)
    {
        CheckDisposed();

        // The connection is passed so the builder can take the quote characters from that
        // connection.
        return _commandBuilder.QuoteIdentifier(unquoted_identifier, _connection);
    }

    /// <summary>
    /// Converts a quoted identifier into an unquoted identifier
    /// </summary>
    /// <param name="quoted_identifier"></param>
    /// <returns></returns>
    public string Unquote(string quoted_identifier)
    {
        CheckDisposed();

        return _commandBuilder.UnquoteIdentifier(quoted_identifier, _connection);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                // Only the command builder is released; the caller still owns the connection.
                _commandBuilder?.Dispose();
            }

            _isDisposed = true;
        }
    }

    /// <summary>
    /// Dispose is only reachable through the IDisposable interface, for example in a using
    /// statement.
    /// </summary>
    void IDisposable.Dispose()
    {
        Dispose(disposing: true);
    }

    private void CheckDisposed()
    {
        if (_isDisposed)
        {
            throw new ObjectDisposedException(nameof(OleDbSqlIdentifierFormatter));
        }
    }
}
