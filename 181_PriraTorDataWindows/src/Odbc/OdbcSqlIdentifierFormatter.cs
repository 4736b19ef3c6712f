using System.Data.Odbc;

namespace PriraTor.Data.Windows.Odbc;

/// <summary>
/// Quotes identifiers using the quoting rules of the given ODBC connection; the connection is
/// borrowed and never disposed here.
/// </summary>
public class OdbcSqlIdentifierFormatter : ISqlIdentifierFormatter, IDisposable
{
    private readonly OdbcConnection _connection;
    private readonly OdbcCommandBuilder _commandBuilder;

    private bool _isDisposed;

    /// <summary>
    /// Initializes a new instance of OdbcSqlIdentifierFormatter
    /// </summary>
    /// <param name="connection"></param>
    public OdbcSqlIdentifierFormatter(OdbcConnection connection)
    {
        _connection = connection;
        _commandBuilder = new OdbcCommandBuilder();
    }

    /// <summary>
    /// Converts an unquoted identifier into a quoted identifier
    /// </summary>
    /// <param name="unquoted_identifier"></param>
    /// <returns></returns>
    public string Quote(string unquoted_identifier)
    {
        CheckDisposed();

        // The connection is passed so the builder can take the quote character from that driver.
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
            throw new ObjectDisposedException(nameof(OdbcSqlIdentifierFormatter));
        }
    }
}
