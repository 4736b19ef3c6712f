/*
 * Reads the four audit tables from an Access database over OLE DB and returns each one as a fully
 * loaded DataTable. The connection opens in the constructor and stays open for every query until
 * Dispose closes it, so the queries can run in any order.
 */
using System;
using System.Data;
using System.Data.OleDb;

using Microsoft.Extensions.Logging;

namespace PriraTor.MigrateDb
{
    class MsAccessAuditDatabaseReader : IAuditDatabaseReader, IDisposable
    {
        public string DatabaseType { get; } = "MS Access";


        readonly string _path;
        readonly OleDbConnection _connection;
        private readonly ILogger _logger;


        /// <summary>
        /// Creates a new object opening a connection to the database as its constructor.
        /// The caller is responsible for disposing it when finished using it.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="logger"></param>
        public MsAccessAuditDatabaseReader(string path, ILogger logger)
        {
            _path = path;
            _logger = logger;

            // The Jet 4.0 provider exists only as a 32-bit component, so a 64-bit process needs
            // the ACE provider. The matching provider must be installed, or Open throws.
            var dbengine = Environment.Is64BitProcess ? "Microsoft.ACE.OLEDB.12.0" : "Microsoft.Jet.OLEDB.4.0";

            _connection = new OleDbConnection($"Provider={dbengine}; Data Source={path}");
            // Opening here means a missing or locked file throws from the constructor, before any
            // query runs.
            _connection.Open();
        }



        public DataTable QueryCompletedWork()
        {
            return ExecuteQuery("select * from Completed_Work");
        }

        public DataTable QueryCurrentWork()
        {
            return ExecuteQuery("select * from Current_Work");
        }

        public DataTable QueryDeletedWork()
        {
            return ExecuteQuery("select * from Deleted_Work");
        }

        public DataTable QueryRoutedWork()
        {
            return ExecuteQuery("select * from Routed_Work");
        }


        /// <summary>
        /// Load pulls every row into memory before the reader is disposed, so the returned table
        /// stays usable after the command is gone.
        /// </summary>
        private DataTable ExecuteQuery(string query)
        {
            using OleDbCommand command = new OleDbCommand(query, _connection);
            using OleDbDataReader reader = command.ExecuteReader();
            var tbl = new DataTable();
            tbl.Load(reader);
            return tbl;
        }


        public void Dispose()
        {
            _connection.Dispose();
        }
    }
}
