/*
 * Brings the tables database up to date from a given migration number. Numbers at or below 1064
 * first go through a legacy step run in its own transaction on the context's connection. Every
 * call then ends with EF Core's Database.Migrate, which applies any migrations not yet recorded.
 */
using System.Data.Common;
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Tables
{
    public class TablesDatabaseMigrations
    {
        private readonly ILogger _logger;
        private readonly SqliteTablesDbContext _dbContext;

        public TablesDatabaseMigrations(ILogger<TablesDatabaseMigrations> logger, SqliteTablesDbContext db_context)
        {
            _logger = logger;
            _dbContext = db_context;
        }

        public void Migrate(int migration_number)
        {
            // For example, 1000 recreates [$$Tables] and then migrates, 1064 runs an empty legacy
            // transaction and then migrates, and 2000 only migrates.
            if (migration_number <= 1064)
            {
                ApplyLegacyMigrations(migration_number);
            }
            _dbContext.Database.Migrate();
        }

        private void ApplyLegacyMigrations(int migration_number)
        {
            // The connection is opened here so that a transaction can be started on it;
            // GetDbConnection returns the context's own connection.
            _dbContext.Database.OpenConnection();

            using DbConnection connection = _dbContext.Database.GetDbConnection();
            using DbTransaction transaction = connection.BeginTransaction();
            try
            {
                if (migration_number < 1064)
                    CreateTablesTables(connection, transaction);
                transaction.Commit();
            }
            catch (Exception e)
            {
                // On any failure the transaction is rolled back and the exception rethrown, so
                // Migrate is never reached.
                _logger.LogError(e, e.ToString());
                transaction.Rollback();
                throw;
            }
        }

        private void CreateTablesTables(DbConnection connection, DbTransaction transaction)
        {
            _logger.LogInformation("Creating lookup table tables");

            using DbCommand command = connection.CreateCommand();
            command.Transaction = transaction;

            // Discards any existing [$$Tables], together with its rows, before the fresh create.
            command.CommandText = "DROP TABLE IF EXISTS [$$Tables]";
            command.ExecuteNonQuery();

            command.CommandText = @"CREATE TABLE [$$Tables] ( 
                                    ID INTEGER PRIMARY KEY NOT NULL, 
                                    TableName VARCHAR(256) NOT NULL, 
                                    Created DATETIME DEFAULT CURRENT_TIMESTAMP NOT NULL,
                                    LastModified DATETIME NOT NULL )";
            command.ExecuteNonQuery();

            command.CommandText = @"CREATE UNIQUE INDEX id_table_idx ON [$$Tables](TableName)";
            command.ExecuteNonQuery();
        }
    }
}
