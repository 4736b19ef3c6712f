/*
 * Prepares a SQLite event store. It creates the EventProviders, Events and Snapshots tables and an
 * index on Events.EventProviderId, then rewrites GUID values still held as 16-byte blobs into
 * hyphenated text. Bootstrap runs the schema step before the upgrade step, each on its own
 * connection built from ConnectionString and wrapped in a transaction. Table and index creation
 * use IF NOT EXISTS, and the upgrade only touches values whose SQLite type is blob. So running
 * Bootstrap again leaves the tables and any already converted text values as they are.
 */
using Serilog;

namespace PriraTor.WebApps.Infrastructure.EventStore.Sqlite;

using Microsoft.Data.Sqlite;
using System;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.EventStore;

public class SqliteEventBootstrapper : IEventBootstrapper
{
    private readonly string _dbFile;

    /// <summary>
    /// One row per event provider, where Version holds the provider's latest saved version;
    /// SqliteEventStorage compares against it before appending events.
    /// </summary>
    private const string CmdCreateEventProvidersTable =
        @"CREATE TABLE IF NOT EXISTS EventProviders 
            (
                EventProviderId TEXT PRIMARY KEY UNIQUE, 
                Type TEXT NOT NULL, 
                Version INT NOT NULL
            );";

    /// <summary>
    /// Events are stored as serialized blobs, and SqliteEventStorage's positional INSERT relies on
    /// the column order given here.
    /// </summary>
    private const string CmdCreateEventsTable = @"CREATE TABLE IF NOT EXISTS Events
            (
                Id TEXT PRIMARY KEY UNIQUE,
                EventProviderId TEXT NOT NULL,
                Event BLOB NOT NULL,
                Version int NOT NULL,
                CorrelationId TEXT
            )";

    private const string CmdCreateSnapshotsTable = @"CREATE TABLE IF NOT EXISTS Snapshots
            (
                EventProviderId PRIMARY KEY UNIQUE,
                SnapShot BLOB NOT NULL,
                Version INT NOT NULL
            )";

    /// <summary>
    /// The text holds two statements, and one ExecuteNonQueryAsync call runs both; REINDEX rebuilds
    /// the Events indexes on every bootstrap.
    /// </summary>
    private const string CmdCreateEventProviderIndex = @"
CREATE INDEX IF NOT EXISTS idx_events_eventProviderId
	ON Events (EventProviderId);
REINDEX Events;
";

    private readonly ILogger _logger = Log.ForContext<SqliteEventBootstrapper>();
    /// <summary>
    /// Collapses each doubled backslash in the path to one, so a path written as
    /// C:\\data\\events.db opens as C:\data\events.db.
    /// </summary>
    public string ConnectionString => $"Data Source={_dbFile.Replace("\\\\", "\\")};";

    public SqliteEventBootstrapper(string dbFile)
    {
        _dbFile = dbFile;
    }

    private async Task EnsureCreated()
    {
        await createSchema();
    }

    private async Task createSchema()
    {
        using var connection = new SqliteConnection(ConnectionString);
        connection.Open();

        using var transaction = connection.BeginTransaction();
        SqliteCommand command;

        using (command = transaction.Connection.CreateCommand())
        {
            command.CommandText = CmdCreateEventProvidersTable;
            await command.ExecuteNonQueryAsync();
        }

        using (command = transaction.Connection.CreateCommand())
        {
            command.CommandText = CmdCreateEventsTable;
            await command.ExecuteNonQueryAsync();
        }

        using (command = transaction.Connection.CreateCommand())
        {
            command.CommandText = CmdCreateSnapshotsTable;
            await command.ExecuteNonQueryAsync();
        }

        using (command = transaction.Connection.CreateCommand())
        {
            command.CommandText = CmdCreateEventProviderIndex;
            await command.ExecuteNonQueryAsync();
        }

        transaction.Commit();
    }

    public async Task Bootstrap(CancellationToken cancellationToken)
    {
        await EnsureCreated();
        await upgradeEvents();
    }

    /// <summary>
    /// All five column conversions share this one transaction, so they are committed together.
    /// </summary>
    private async Task upgradeEvents()
    {
        using var connection = new SqliteConnection(ConnectionString);
        connection.Open();
        using var transaction = connection.BeginTransaction();

        await ConvertGuidBlobColumnToText(connection, "EventProviders", "EventProviderId");
        await ConvertGuidBlobColumnToText(connection, "Events", "Id");
        await ConvertGuidBlobColumnToText(connection, "Events", "EventProviderId");
        await ConvertGuidBlobColumnToText(connection, "Events", "CorrelationId");
        await ConvertGuidBlobColumnToText(connection, "Snapshots", "EventProviderId");

        transaction.Commit();
    }

    /// <summary>
    /// Rebuilds the text form of a GUID from .NET's byte layout, where the first three fields are
    /// little-endian. Bytes 4..1, 6..5 and 8..7 are reversed, and bytes 9-10 and 11-16 are kept in
    /// order; SQLite's substr is 1-based. For example, blob 33 22 11 00 55 44 77 66 88 99 AA BB CC
    /// DD EE FF becomes 00112233-4455-6677-8899-AABBCCDDEEFF, in uppercase because hex() emits
    /// uppercase. NULL and text values fail the typeof check and stay untouched.
    /// </summary>
    private async Task ConvertGuidBlobColumnToText(SqliteConnection sqliteConnection, string table_name, string column_name)
    {
        using var command = sqliteConnection.CreateCommand();
        command.CommandText = $"""
                UPDATE {table_name}
                SET {column_name} = hex(substr({column_name}, 4, 1)) ||
                    hex(substr({column_name}, 3, 1)) ||
                    hex(substr({column_name}, 2, 1)) ||
                    hex(substr({column_name}, 1, 1)) || '-' ||
                    hex(substr({column_name}, 6, 1)) ||
                    hex(substr({column_name}, 5, 1)) || '-' ||
                    hex(substr({column_name}, 8, 1)) ||
                    hex(substr({column_name}, 7, 1)) || '-' ||
                    hex(substr({column_name}, 9, 2)) || '-' ||
                    hex(substr({column_name}, 11, 6))
                WHERE typeof({column_name}) == 'blob'
                """;
        await command.ExecuteNonQueryAsync();
    }
}
