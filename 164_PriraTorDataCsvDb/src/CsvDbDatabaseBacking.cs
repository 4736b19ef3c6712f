/*
 * Lazily creates one database connection per backing instance and hands it out for all work,
 * leaving subclasses to say how it is built and what else to wipe on clear. Clear disposes that
 * connection and forgets it, so the next read opens a fresh one, and then calls the subclass hook.
 * InvalidTableInfo pairs a file path with the errors found for it.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Data.CsvDb
{
    public abstract class CsvSharedDatabaseBacking : CsvDatabaseBacking
    {
        DbConnection _sharedConnection;

        protected abstract DbConnection NewDatabaseConnection();

        protected abstract void OnClear();

        protected CsvSharedDatabaseBacking(ILogger logger) : base(logger)
        {
        }

        public override DbConnection Connection => SharedConnection;

        public DbConnection SharedConnection
        {
            get
            {
                // Created on first read and cached; later reads reuse the same instance until
                // Clear resets the field.
                if (_sharedConnection == null)
                {
                    var connection = NewDatabaseConnection();
                    if (connection == null)
                    {
                        throw new InvalidOperationException("unable to create shared connection. NewDatabaseConnection returned null");
                    }
                    _sharedConnection = connection;
                }

                return _sharedConnection;
            }
        }

        /// <summary>
        /// Checks the field directly, so asking never creates a connection.
        /// </summary>
        public bool ConnectionEstablished => _sharedConnection != null;

        public override void Clear()
        {
            _sharedConnection?.Dispose();
            _sharedConnection = null;
            // Runs after the connection is released, so a subclass can remove resources that
            // connection held.
            OnClear();
        }
    }

    public sealed class InvalidTableInfo
    {
        public required string FilePath { get; init; }
        public required IReadOnlyList<IError> Errors { get; init; }
    }
}
