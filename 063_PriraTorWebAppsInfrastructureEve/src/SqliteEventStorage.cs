/*
 * Stores domain events in SQLite as JSON blobs keyed by provider id and version, and reads them
 * back. Writing is an explicit unit of work. BeginTransaction opens a shared connection and
 * transaction, Save uses them to check and advance the provider's version and insert each change,
 * and Commit or Rollback closes them. Every read opens its own connection through getConnection,
 * which also switches the database to write-ahead logging. Events go through one static
 * JsonSerializer that records type names, and its nested binder maps two stored type names to
 * types under the Form namespace when reading.
 */
using System.Collections;
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Infrastructure.EventStore.Sqlite;

using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.EventStore;

public class SqliteEventStorage<TEvent> : IEventStorage<TEvent> where TEvent : IDomainEvent
{
    private readonly string _dbFile;
    /// <summary>
    /// Set by BeginTransaction and used by Save; Rollback clears them, while Commit only disposes
    /// them.
    /// </summary>
    private SqliteConnection _connection;
    private SqliteTransaction _transaction;

    private static readonly JsonSerializer JsonSerializer;

    static SqliteEventStorage()
    {
        // Auto writes a $type only when an event's runtime type differs from the declared TEvent
        // that Serialize passes, so the concrete event type survives the round trip. Simple leaves
        // the assembly version out of that name.
        JsonSerializer = new JsonSerializer
        {
            TypeNameHandling = TypeNameHandling.Auto,
            TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
            SerializationBinder = new FormSerializationBinder()
        };
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="dbFile">Database filename.</param>
    public SqliteEventStorage(string dbFile)
    {
        _dbFile = dbFile;
    }

    public SqliteEventStorage(SqliteConnection connection)
    {
        
    }

    /// <summary>
    /// Returns one provider's events in Version order, reading each blob whole and deserializing
    /// it. It opens its own connection rather than using the one from BeginTransaction.
    /// </summary>
    public IEnumerable<TEvent> GetEvents(Guid id)
    {
        var events = new List<TEvent>();

        using (var connection = getConnection())
        {
            try
            {
                using (var cmd = new SqliteCommand("SELECT Event FROM Events WHERE EventProviderId = @eventProviderId ORDER BY Version ASC;", connection))
                {
                    cmd.Parameters.Add(new SqliteParameter("@eventProviderId", id));
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var eventJson = (byte[])reader["Event"];
                            var domainEvent = Deserialise<TEvent>(eventJson, eventJson.Length);

                            events.Add(domainEvent);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        return events;
    }

    public void BeginTransaction()
    {
        // The connection opened here stays open until Commit or Rollback, and Save needs this call
        // first because it reads _transaction.
        _connection = getConnection();
        _transaction = _connection.BeginTransaction();
    }

    /// <summary>
    /// Gets the connection string.
    /// </summary>
    /// <value>The connection string.</value>
    public string ConnectionString
    {
        // Uses the file name as given, without the backslash collapsing that
        // SqliteEventBootstrapper.ConnectionString applies.
        get { return $"Data source={_dbFile}"; }
    }

    /// <summary>
    /// Saves the specified event provider.
    /// </summary>
    /// <param name="eventProvider">The event provider.</param>
    /// <param name="correlationId">Id that correlates events produced from different event providers. E.g. a UI interaction.</param>
    /// <param name="causationId">Id for the event or command that caused these new events.</param>
    public void Save(IEventProvider<TEvent> eventProvider, Guid? correlationId = null, Guid? causationId = null)
    {
        // Optimistic concurrency check: the stored version must still equal the version the
        // provider holds. For example, a provider at version 3 with two changes passes if the row
        // says 3, writes both events and moves to 5. If another writer has already stored 5,
        // EventConcurrencyException is thrown before anything is inserted. A provider with no row
        // yet gets one at 0, so it must also be at 0.
        if (getEventProviderVersion(eventProvider, _transaction) != eventProvider.Version)
        {
            throw new EventConcurrencyException();
        }

        var changes = eventProvider.GetChanges().ToList();

        foreach (var domainEvent in changes)
        {
            // Each event is stored with the Version it already carries; nothing here numbers the
            // events.
            saveEvent(domainEvent, eventProvider, _transaction, correlationId, causationId);
        }
        // Must come before updateProviderVersion, which writes eventProvider.Version into the row.
        eventProvider.UpdateVersion(eventProvider.Version + changes.Count);

        updateProviderVersion(eventProvider, _transaction);

    }

    /// <summary>
    /// SQLite matches table names case-insensitively, so eventProviders here is the EventProviders
    /// table.
    /// </summary>
    private static void updateProviderVersion(IEventProvider<TEvent> eventProvider, SqliteTransaction transaction)
    {
        using (var createEventCommand = new SqliteCommand("UPDATE eventProviders SET Version = @version where EventProviderId = @eventProviderId",
            transaction.Connection,
            transaction))
        {
            createEventCommand.Parameters.Add(new SqliteParameter("@eventProviderId", eventProvider.Id));
            createEventCommand.Parameters.Add(new SqliteParameter("@version", eventProvider.Version));

            createEventCommand.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// The positional VALUES list follows the Events column order Id, EventProviderId, Event,
    /// Version, CorrelationId. A null correlationId is stored as NULL, and an event Id that is
    /// already stored breaks the primary key and throws.
    /// </summary>
    private static void saveEvent(TEvent domainEvent, IEventProvider<TEvent> eventProvider, SqliteTransaction transaction, Guid? correlationId = null, Guid? causationId = null)
    {
        using (var createEventCommand = new SqliteCommand("INSERT INTO Events VALUES(@id, @providerId, @event, @version, @correlationId)",
                                                           transaction.Connection,
                                                           transaction))
        {
            createEventCommand.Parameters.Add(new SqliteParameter("@id", domainEvent.Id));
            createEventCommand.Parameters.Add(new SqliteParameter("@providerId", eventProvider.Id));
            createEventCommand.Parameters.Add(new SqliteParameter("@event", Serialize(domainEvent)));
            createEventCommand.Parameters.Add(new SqliteParameter("@version", domainEvent.Version));
            createEventCommand.Parameters.Add(new SqliteParameter("@correlationId", (object)correlationId ?? DBNull.Value));

            createEventCommand.ExecuteNonQuery();
        }
    }


    /// <summary>
    /// The three flushes, innermost writer first, push the buffered JSON into the MemoryStream
    /// before ToArray reads it; without them the array could be empty or cut short.
    /// </summary>
    private static byte[] Serialize(object o)
    {
        using (var ms = new MemoryStream())
        {
            using (var sw = new StreamWriter(ms))
            using (var jtw = new JsonTextWriter(sw))
            {
                JsonSerializer.Serialize(jtw, o, typeof(TEvent));
                jtw.Flush();
                sw.Flush();
                ms.Flush();
                return ms.ToArray();
            }
        }
    }

    /// <summary>
    /// Reads only the first len bytes, because GetEventsSince and GetEvents pass one reused buffer
    /// that can still hold bytes from earlier, longer rows.
    /// </summary>
    private TDomainEvent Deserialise<TDomainEvent>(byte[] bytes, int len) where TDomainEvent : TEvent
    {
        using (var ms = new MemoryStream(bytes, 0, len))
        {
            using (var sr = new StreamReader(ms))
            {
                using (var jtr = new JsonTextReader(sr))
                {
                    return JsonSerializer.Deserialize<TDomainEvent>(jtr);
                }
            }
        }
    }

    /// <summary>
    /// Maps two stored type names outside the Form namespace to the matching types inside it, so
    /// those events still deserialize. Every other name, and every write, goes through the default
    /// binder unchanged.
    /// </summary>
    public class FormSerializationBinder : ISerializationBinder
    {
        private DefaultSerializationBinder defaultBinder = new DefaultSerializationBinder();

        void ISerializationBinder.BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            defaultBinder.BindToName(serializedType, out assemblyName, out typeName);
        }

        Type ISerializationBinder.BindToType(string assemblyName, string typeName)
        {
            if (typeName == "PriraTor.WebApps.Forms.Domain.Events.FormSubmitted")
            {
                return defaultBinder.BindToType(assemblyName, "PriraTor.WebApps.Forms.Domain.Events.Form.FormSubmitted");
            }
            if (typeName == "PriraTor.WebApps.Forms.Domain.Events.FormApproved")
            {
                return defaultBinder.BindToType(assemblyName, "PriraTor.WebApps.Forms.Domain.Events.Form.FormApproved");
            }
            return defaultBinder.BindToType(assemblyName, typeName);
        }
    }


    /// <summary>
    /// INSERT OR IGNORE creates a row at version 0 for an unseen provider, storing the full name of
    /// its runtime type, and leaves an existing row alone. ExecuteScalar then yields the SELECT's
    /// Version, since the INSERT returns no rows.
    /// </summary>
    private int getEventProviderVersion(IEventProvider<TEvent> eventProvider, SqliteTransaction transaction)
    {
        using (var createEventCommand = new SqliteCommand(
            @"
                INSERT OR IGNORE INTO EventProviders VALUES (@eventProviderId, @type, 0);
                SELECT Version FROM EventProviders WHERE EventProviderId = @eventProviderId",
            transaction.Connection,
            transaction))
        {
            createEventCommand.Parameters.Add(new SqliteParameter("@eventProviderId", eventProvider.Id));
            createEventCommand.Parameters.Add(new SqliteParameter("@type", eventProvider.GetType().FullName));
            createEventCommand.Parameters.Add(new SqliteParameter("@version", eventProvider.Version));

            return Convert.ToInt32(createEventCommand.ExecuteScalar());
        }
    }

    /// <summary>
    /// Commit a transaction.
    /// </summary>
    public Task Commit(CancellationToken ct)
    {
        // Nothing Save wrote is kept until this commit. The connection is then closed, so the next
        // unit of work needs a new BeginTransaction.
        _transaction.Commit();
        _transaction.Dispose();
                
        _connection.Close();
        _connection.Dispose();
                
        return Task.CompletedTask;
    }

    /// <summary>
    /// Rolls back a transaction in error situations.
    /// </summary>
    public void Rollback()
    {
        // The null checks let this run even when BeginTransaction never ran.
        _transaction?.Rollback();
        _transaction?.Dispose();
        // Cleared, so a second rollback after a failed commit (the unit of work's, then its caller's)
        // finds nothing to undo instead of throwing over the first error.
        _transaction = null;

        _connection?.Close();
        _connection?.Dispose();
        _connection = null;
    }

    public async Task<IEnumerable<TEvent>> GetEventsSince(Guid? id = null, long take = 0)
    {
        var cmdBuilder = new StringBuilder("SELECT Event FROM Events");
        // SQLite accepts OFFSET only after a LIMIT, so LIMIT -1 (no limit) is added when only an
        // id is given. The offset is that event's ROWID: with ROWIDs 1, 2, 3… and the event at
        // ROWID 10, OFFSET 10 skips rows 1-10 and reading starts right after it.
        if (take != 0) cmdBuilder.Append(" LIMIT @limit");
        else if (id != null) cmdBuilder.Append(" LIMIT -1");
        if (id != null) cmdBuilder.Append(" OFFSET (SELECT ROWID FROM Events WHERE Id = @eventId)");

        // Each row is copied into one reused buffer of 524288 bytes, so at most that many bytes of
        // an event are read.
        const int maxEventSize = 512 * 1024;
        const int defaultEventCapacity = 1000;

        var events = new List<TEvent>(take == 0 ? defaultEventCapacity : (int)take);

        using (var connection = getConnection())
        using (var command = new SqliteCommand(cmdBuilder.ToString(), connection))
        {
            command.Parameters.Add(new SqliteParameter("@limit", take));
            if (id != null) command.Parameters.Add(new SqliteParameter("@eventId", id.Value));

            // SequentialAccess streams the blob, and GetBytes copies it into the shared buffer
            // instead of allocating an array for each row.
            using (SqliteDataReader reader = await command.ExecuteReaderAsync(CommandBehavior.SequentialAccess))
            {
                var buffer = new byte[maxEventSize];
                while (reader.Read())
                {
                    var read = (int)reader.GetBytes(0, 0, buffer, 0, maxEventSize);
                    events.Add(Deserialise<TEvent>(buffer, read));
                }
            }
        }
        return events;
    }


    public async Task<IEnumerable<TEvent>> GetEvents(long skip = 0, long take = 0)
    {
        var cmdBuilder = new StringBuilder("SELECT Event FROM Events");
        // Same LIMIT/OFFSET rules as GetEventsSince, but with a plain row count. For example, skip
        // 100 and take 0 give LIMIT -1 OFFSET 100 and return rows from the 101st on.
        if (take != 0) cmdBuilder.Append(" LIMIT @limit");
        else if (skip != 0) cmdBuilder.Append(" LIMIT -1");
        if (skip != 0) cmdBuilder.Append(" OFFSET @offset");

        const int maxEventSize = 512 * 1024;
        const int defaultEventCapacity = 1000;

        var events = new List<TEvent>(take == 0 ? defaultEventCapacity : (int)take);

        using (var connection = getConnection())
        using (var command = new SqliteCommand(cmdBuilder.ToString(), connection))
        {
            command.Parameters.Add(new SqliteParameter("@limit", take));
            command.Parameters.Add(new SqliteParameter("@offset", skip));

            using (SqliteDataReader reader = await command.ExecuteReaderAsync(CommandBehavior.SequentialAccess))
            {
                var buffer = new byte[maxEventSize];
                while (reader.Read())
                {
                    var read = (int)reader.GetBytes(0, 0, buffer, 0, maxEventSize);
                    events.Add(Deserialise<TEvent>(buffer, read));
                }
            }
        }
        return events;
    }

    /// <summary>
    /// Each call opens a new connection that the caller must dispose. journal_mode=wal is recorded
    /// in the database file and lets readers keep going while a write transaction is open.
    /// </summary>
    private SqliteConnection getConnection()
    {
        var connection = new SqliteConnection(ConnectionString);
        connection.Open();

        using (var command = connection.CreateCommand())
        {
            command.CommandText = "PRAGMA journal_mode=wal";
            command.ExecuteNonQuery();
        };
        return connection;
    }

    /// <summary>
    /// SQLite returns COUNT(*) as an integer, which is read here as a long.
    /// </summary>
    public async Task<long> GetEventCount(CancellationToken cancellationToken)
    {
        using (var connection = getConnection())
        using (var command = new SqliteCommand("SELECT COUNT(*) FROM Events", connection))
        {
            return (long)await command.ExecuteScalarAsync(cancellationToken);
        }
    }

    /// <summary>
    /// Counts the same window that GetEventsSince reads with take 0, so the two agree for the same
    /// id.
    /// </summary>
    public async Task<long> GetEventCountSince(Guid? id = null, CancellationToken cancellationToken = default)
    {
        using (var connection = getConnection())
        {
            var cmdBuilder = new StringBuilder("SELECT COUNT(*) FROM (SELECT * FROM Events");
            if (id != null)
            {
                cmdBuilder.Append(" LIMIT -1 OFFSET (SELECT ROWID FROM Events WHERE Id = @eventId)");
            }

            cmdBuilder.Append(")");

            using (var command = new SqliteCommand(cmdBuilder.ToString(), connection))
            {
                if (id != null)
                {
                    command.Parameters.Add(new SqliteParameter("@eventId", id.Value));
                }

                var result = await command.ExecuteScalarAsync(cancellationToken);
                if (result is null) return 0;
                return (long)result;

            }
        }
    }
}
