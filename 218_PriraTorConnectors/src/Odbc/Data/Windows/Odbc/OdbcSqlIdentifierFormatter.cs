/*
 * Quotes and unquotes identifiers for one ODBC connection through an OdbcCommandBuilder, passing
 * the stored connection so the builder uses that connection's quoting. Dispose releases only the
 * builder, not the connection, and any later Quote or Unquote throws ObjectDisposedException.
 * Dispose is reachable only through the IDisposable interface, because the public-facing overload
 * is protected.
 */
using System;
using System.Data.Odbc;

namespace PriraTor.Connectors.Odbc.Data.Windows.Odbc
{
    internal class OdbcSqlIdentifierFormatter : ISqlIdentifierFormatter, IDisposable
    {
        public OdbcSqlIdentifierFormatter(OdbcConnection connection)
        {
            _connection = connection;
            _commandBuilder = new OdbcCommandBuilder();
        }

        public string Quote(string unquoted_identifier)
        {
            CheckDisposed();

            return _commandBuilder.QuoteIdentifier(unquoted_identifier, _connection);
        }

        public string Unquote(string quoted_identifier)
        {
            CheckDisposed();

            return _commandBuilder.UnquoteIdentifier(quoted_identifier, _connection);
        }

        readonly OdbcConnection _connection;
        readonly OdbcCommandBuilder _commandBuilder;

        #region IDisposable Support

        bool _isDisposed = false; 

        /// <summary>
        /// The flag makes repeated Dispose calls harmless. With disposing false, only the flag is
        /// set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    _commandBuilder?.Dispose();
                }
                _isDisposed = true;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        void CheckDisposed()
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException("OdbcSqlIdentifierFormatter");
            }
        }

        #endregion
    }
}
