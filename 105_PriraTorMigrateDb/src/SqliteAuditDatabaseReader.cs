/*
 * Opens one SQLite connection in the constructor and keeps it for the reader's lifetime. Each
 * query method loads a whole table into a DataTable, and Dispose closes the connection.
 */
using System;
using System.Data;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;

namespace PriraTor.MigrateDb
{
    class SqliteAuditDatabaseReader : IAuditDatabaseReader, IDisposable
    {
        public string DatabaseType { get; } = "Sqlite";

        private readonly string _path;
        private readonly SqliteConnection _connection;
        private readonly ILogger _logger;

        public SqliteAuditDatabaseReader(string path, ILogger logger)
        {
            _path = path;
            _logger = logger;
            _connection = new SqliteConnection($"Data Source={_path}");
            // The connection is opened once here and shared by every later query.
            _connection.Open();
        }

        public DataTable QueryCompletedWork() => ExecuteQuery($"select * from Completed_Work");

        public DataTable QueryCurrentWork() => ExecuteQuery($"select * from Current_Work");

        public DataTable QueryDeletedWork() => ExecuteQuery($"select * from Deleted_Work");

        public DataTable QueryRoutedWork() => ExecuteQuery($"select * from Routed_Work");

        private DataTable ExecuteQuery(string query)
        {
            // The command and reader are disposed on each call, while the shared connection stays
            // open.
            using var command = new SqliteCommand(query, _connection);
            using var reader = command.ExecuteReader();
            var dataTable = new DataTable();
            // Load reads all rows into memory and takes its columns from the reader's schema.
            dataTable.Load(reader);
            return dataTable;
        }

        public void Dispose()
        {
            _connection?.Dispose();
        }
    }
}
