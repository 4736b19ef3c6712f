// Written for the build (not shipped): the document queues the routing web API serves to 130's client (api/queues),
// set up by RouteService (ServiceConfiguration.DocumentQueues): queues, their items and claims in a SQLite file,
// the items' files in the file store folder under their ids. A claim holds an item for one caller until it is
// released, its item is deleted, or ClaimsExpireAfter has passed.
using Microsoft.Data.Sqlite;
using PriraTor.Server.Api.Contracts.Models;

namespace PriraTor.Server.DocumentQueues;

/// <summary>
/// Holds the store's settings. ClaimsExpireAfter is the lifetime of a claim, counted from the
/// moment it is made. Left at its default of zero, it makes a claim expire the instant it is
/// created, so no claim would ever hold.
/// </summary>
public sealed class DocumentQueuesConfiguration
{
    public string SqliteDatabasePath { get; init; } = string.Empty;
    public string FileStoreDirectory { get; init; } = string.Empty;
    public TimeSpan ClaimsExpireAfter { get; init; }
}

/// <summary>
/// Outcome of DeleteItem. NotFound means the queue has no such item. NotClaimed means no unexpired
/// claim with the given id holds the item.
/// </summary>
public enum DeleteItemResult
{
    Deleted,
    NotFound,
    NotClaimed
}

/// <summary>
/// Keeps queues, items, files and claims in SQLite tables, and the file bytes as separate files on
/// disk named by file id. Every public call opens its own connection. Claims keep their expiry as
/// UTC ticks so that SQL can compare them as integers.
/// </summary>
public sealed class DocumentQueueStore
{
    /// <summary>
    /// IF NOT EXISTS lets the script run against an existing database file without error. The
    /// tables declare no foreign keys, so child rows are removed explicitly in DeleteItemRows.
    /// </summary>
    private const string Schema = @"
CREATE TABLE IF NOT EXISTS Queues (Id BLOB PRIMARY KEY, Name TEXT NOT NULL, CreatedTime TEXT NOT NULL, ModifiedTime TEXT NOT NULL);
CREATE TABLE IF NOT EXISTS Items (Id BLOB PRIMARY KEY, QueueId BLOB NOT NULL, Subject TEXT NOT NULL, CreatedTime TEXT NOT NULL, ModifiedTime TEXT NOT NULL);
CREATE TABLE IF NOT EXISTS Files (Id BLOB PRIMARY KEY, ItemId BLOB NOT NULL, Name TEXT NOT NULL, Size INTEGER NOT NULL, CreatedTime TEXT NOT NULL, ModifiedTime TEXT NOT NULL);
CREATE TABLE IF NOT EXISTS Claims (Id BLOB PRIMARY KEY, ItemId BLOB NOT NULL, ExpiresTicks INTEGER NOT NULL);";

    private readonly DocumentQueuesConfiguration _configuration;
    /// <summary>
    /// The lock guards _initialised so that concurrent first calls run the schema script only once
    /// per store instance.
    /// </summary>
    private readonly object _initLock = new();
    private bool _initialised;

    public DocumentQueueStore(DocumentQueuesConfiguration configuration)
    {
        _configuration = configuration;
    }

    /// <summary>
    /// Both timestamps take the same instant, and the returned queue reports ItemCount 0 without
    /// reading it back.
    /// </summary>
    public DocumentQueue CreateQueue(string name)
    {
        var now = DateTimeOffset.UtcNow;
        var id = Guid.NewGuid();
        using var connection = Open();
        Execute(connection, "INSERT INTO Queues (Id, Name, CreatedTime, ModifiedTime) VALUES ($id, $name, $now, $now)",
            ("$id", id), ("$name", name), ("$now", now));
        return new DocumentQueue { Id = id, Name = name, CreatedTime = now, ModifiedTime = now, ItemCount = 0 };
    }

    public IReadOnlyList<DocumentQueue> GetQueues() => ReadQueues(null);

    public DocumentQueue? GetQueue(Guid queue_id) => ReadQueues(queue_id).FirstOrDefault();

    /// <summary>
    /// Deletes each item of the queue, with its rows, claims and stored files, before the queue row
    /// itself. Returns true only when a queue row was removed.
    /// </summary>
    public bool DeleteQueue(Guid queue_id)
    {
        using var connection = Open();
        foreach (var item_id in ReadIds(connection, "SELECT Id FROM Items WHERE QueueId = $queue", ("$queue", queue_id)))
        {
            DeleteItemRows(connection, item_id);
        }
        return Execute(connection, "DELETE FROM Queues WHERE Id = $queue", ("$queue", queue_id)) > 0;
    }

    /// <summary>
    /// Adds an item with its files to the queue; null when there is no such queue.
    /// </summary>
    public async Task<DocumentQueueItem?> CreateItemAsync(Guid queue_id, string subject, IEnumerable<(string Name, Stream Content)> files,
        CancellationToken cancellation_token = default)
    {
        // The queue check runs before any file is written, so a missing queue leaves nothing on
        // disk.
        if (GetQueue(queue_id) is null)
        {
            return null;
        }

        var now = DateTimeOffset.UtcNow;
        var item_id = Guid.NewGuid();
        var stored = new List<(Guid Id, string Name, long Size)>();
        // Each file is copied to disk under a new id before any row is written. Its size is taken
        // from the output stream's length after the copy, so a 2,048-byte upload records Size
        // 2048.
        Directory.CreateDirectory(_configuration.FileStoreDirectory);
        foreach (var (name, content) in files)
        {
            var file_id = Guid.NewGuid();
            await using (var output = File.Create(FilePath(file_id)))
            {
                await content.CopyToAsync(output, cancellation_token).ConfigureAwait(false);
                stored.Add((file_id, name, output.Length));
            }
        }

        using var connection = Open();
        using var transaction = connection.BeginTransaction();
        Execute(connection, "INSERT INTO Items (Id, QueueId, Subject, CreatedTime, ModifiedTime) VALUES ($id, $queue, $subject, $now, $now)",
            ("$id", item_id), ("$queue", queue_id), ("$subject", subject), ("$now", now));
        foreach (var file in stored)
        {
            Execute(connection, "INSERT INTO Files (Id, ItemId, Name, Size, CreatedTime, ModifiedTime) VALUES ($id, $item, $name, $size, $now, $now)",
                ("$id", file.Id), ("$item", item_id), ("$name", file.Name), ("$size", file.Size), ("$now", now));
        }
        transaction.Commit();
        // The item is read back so the result carries the stored file list and its count.
        return GetItem(queue_id, item_id);
    }

    /// <summary>
    /// The queue's items, oldest first; null when there is no such queue.
    /// </summary>
    public IReadOnlyList<DocumentQueueItem>? GetItems(Guid queue_id)
    {
        // The queue check tells a missing queue, which gives null, apart from an empty one, which
        // gives an empty list.
        return GetQueue(queue_id) is null ? null : ReadItems(queue_id, null);
    }

    public DocumentQueueItem? GetItem(Guid queue_id, Guid item_id) => ReadItems(queue_id, item_id).FirstOrDefault();

    /// <summary>
    /// An item is deleted only under a claim that holds it.
    /// </summary>
    public DeleteItemResult DeleteItem(Guid queue_id, Guid item_id, Guid claim_id)
    {
        // A missing item takes precedence: without the item the result is NotFound, whatever claim
        // id was given.
        if (GetItem(queue_id, item_id) is null)
        {
            return DeleteItemResult.NotFound;
        }

        using var connection = Open();
        // The claim must match both its id and the item and must not have expired. Its
        // ExpiresTicks was set at claim time to the current ticks plus ClaimsExpireAfter. With a
        // five-minute setting, it counts only while the current ticks are below that value.
        var held = Scalar(connection, "SELECT COUNT(*) FROM Claims WHERE Id = $claim AND ItemId = $item AND ExpiresTicks > $now",
            ("$claim", claim_id), ("$item", item_id), ("$now", DateTimeOffset.UtcNow.UtcTicks));
        if (held == 0)
        {
            return DeleteItemResult.NotClaimed;
        }
        // The claim row is deleted with the item's other rows, so no separate release is needed
        // afterwards.
        DeleteItemRows(connection, item_id);
        return DeleteItemResult.Deleted;
    }

    /// <summary>
    /// Claims the item; null when there is no such item or a claim still holds it.
    /// </summary>
    public DocumentQueueItemAndClaim? ClaimItem(Guid queue_id, Guid item_id)
    {
        // The item is read first so the result can return it. A missing item gives null before any
        // claim row is touched.
        var item = GetItem(queue_id, item_id);
        if (item is null)
        {
            return null;
        }

        var claim_id = Guid.NewGuid();
        var now = DateTimeOffset.UtcNow;
        using var connection = Open();
        // The insert adds a row only when no unexpired claim exists for the item, and the
        // affected-row count tells which case happened. Expired claim rows stay in the table, but
        // the ExpiresTicks > $now test stops them from blocking a new claim.
        var claimed = Execute(connection,
            "INSERT INTO Claims (Id, ItemId, ExpiresTicks) SELECT $claim, $item, $expires " +
            "WHERE NOT EXISTS (SELECT 1 FROM Claims WHERE ItemId = $item AND ExpiresTicks > $now)",
            ("$claim", claim_id), ("$item", item_id), ("$expires", (now + _configuration.ClaimsExpireAfter).UtcTicks), ("$now", now.UtcTicks));
        return claimed > 0 ? new DocumentQueueItemAndClaim { Item = item, ClaimId = claim_id } : null;
    }

    /// <summary>
    /// Claims the oldest item that no claim holds; null when there is none.
    /// </summary>
    public DocumentQueueItemAndClaim? ClaimNextItem(Guid queue_id)
    {
        // Items are tried in ReadItems order, oldest CreatedTime first and then insertion order,
        // and the first successful ClaimItem wins. Each attempt reads the item again on its own
        // connection.
        foreach (var item in ReadItems(queue_id, null))
        {
            var claim = ClaimItem(queue_id, item.Id);
            if (claim is not null)
            {
                return claim;
            }
        }
        return null;
    }

    /// <summary>
    /// Removes the claim only when its item belongs to the given queue, so a valid claim id under
    /// the wrong queue returns false. An expired claim can still be removed this way.
    /// </summary>
    public bool ReleaseClaim(Guid queue_id, Guid claim_id)
    {
        using var connection = Open();
        return Execute(connection, "DELETE FROM Claims WHERE Id = $claim AND ItemId IN (SELECT Id FROM Items WHERE QueueId = $queue)",
            ("$claim", claim_id), ("$queue", queue_id)) > 0;
    }

    /// <summary>
    /// Opens a stored file of the item for reading; null when there is no such file.
    /// </summary>
    public (string Name, Stream Content)? OpenFile(Guid queue_id, Guid item_id, Guid file_id)
    {
        // Confirms the file belongs to this item in this queue before touching the disk. A file
        // row whose stored file is gone also gives null. The caller owns the returned read stream
        // and must dispose it.
        var file = GetItem(queue_id, item_id)?.Files.FirstOrDefault(f => f.Id == file_id);
        var path = FilePath(file_id);
        return file is null || !File.Exists(path) ? null : (file.Name, File.OpenRead(path));
    }

    /// <summary>
    /// Lists all queues ordered by creation time, or only the queue with the given id. ItemCount
    /// comes from a subquery counting the queue's item rows. When listing all, the $queue parameter
    /// is still bound but the SQL does not use it.
    /// </summary>
    private IReadOnlyList<DocumentQueue> ReadQueues(Guid? queue_id)
    {
        using var connection = Open();
        using var command = Command(connection,
            "SELECT q.Id, q.Name, q.CreatedTime, q.ModifiedTime, (SELECT COUNT(*) FROM Items i WHERE i.QueueId = q.Id) FROM Queues q " +
            (queue_id is null ? "ORDER BY q.CreatedTime" : "WHERE q.Id = $queue"),
            ("$queue", queue_id ?? Guid.Empty));
        using var reader = command.ExecuteReader();
        var queues = new List<DocumentQueue>();
        while (reader.Read())
        {
            queues.Add(new DocumentQueue
            {
                Id = reader.GetGuid(0),
                Name = reader.GetString(1),
                CreatedTime = reader.GetDateTimeOffset(2),
                ModifiedTime = reader.GetDateTimeOffset(3),
                ItemCount = reader.GetInt32(4)
            });
        }
        return queues;
    }

    /// <summary>
    /// Reads the item rows first, then runs one query per item for its files, all on one
    /// connection. The first reader is closed before the file queries run. Without an item id,
    /// items are ordered by CreatedTime and then rowid, so two items with the same timestamp keep
    /// insertion order.
    /// </summary>
    private List<DocumentQueueItem> ReadItems(Guid queue_id, Guid? item_id)
    {
        using var connection = Open();
        var items = new List<DocumentQueueItem>();
        using (var command = Command(connection,
                   "SELECT Id, Subject, CreatedTime, ModifiedTime FROM Items WHERE QueueId = $queue" +
                   (item_id is null ? " ORDER BY CreatedTime, rowid" : " AND Id = $item"),
                   ("$queue", queue_id), ("$item", item_id ?? Guid.Empty)))
        using (var reader = command.ExecuteReader())
        {
            while (reader.Read())
            {
                items.Add(new DocumentQueueItem
                {
                    Id = reader.GetGuid(0),
                    QueueId = queue_id,
                    Subject = reader.GetString(1),
                    CreatedTime = reader.GetDateTimeOffset(2),
                    ModifiedTime = reader.GetDateTimeOffset(3),
                    ItemCount = 0,
                    Files = new List<DocumentQueueItemFile>()
                });
            }
        }

        var result = new List<DocumentQueueItem>();
        foreach (var item in items)
        {
            var files = new List<DocumentQueueItemFile>();
            using (var command = Command(connection, "SELECT Id, Name, Size, CreatedTime, ModifiedTime FROM Files WHERE ItemId = $item ORDER BY rowid",
                       ("$item", item.Id)))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    files.Add(new DocumentQueueItemFile
                    {
                        Id = reader.GetGuid(0),
                        QueueItemId = item.Id,
                        Name = reader.GetString(1),
                        Size = reader.GetInt64(2),
                        CreatedTime = reader.GetDateTimeOffset(3),
                        ModifiedTime = reader.GetDateTimeOffset(4)
                    });
                }
            }
            // The item is rebuilt with its files, and ItemCount is set to the number of files, so
            // an item with three stored files reports ItemCount 3.
            result.Add(new DocumentQueueItem
            {
                Id = item.Id,
                QueueId = item.QueueId,
                Subject = item.Subject,
                CreatedTime = item.CreatedTime,
                ModifiedTime = item.ModifiedTime,
                ItemCount = files.Count,
                Files = files
            });
        }
        return result;
    }

    /// <summary>
    /// Deletes the item's stored files from disk first, then its file, claim and item rows.
    /// File.Delete does nothing when a file no longer exists in the folder, so a missing file does
    /// not stop the row deletions.
    /// </summary>
    private void DeleteItemRows(SqliteConnection connection, Guid item_id)
    {
        foreach (var file_id in ReadIds(connection, "SELECT Id FROM Files WHERE ItemId = $item", ("$item", item_id)))
        {
            File.Delete(FilePath(file_id));
        }
        Execute(connection, "DELETE FROM Files WHERE ItemId = $item", ("$item", item_id));
        Execute(connection, "DELETE FROM Claims WHERE ItemId = $item", ("$item", item_id));
        Execute(connection, "DELETE FROM Items WHERE Id = $item", ("$item", item_id));
    }

    /// <summary>
    /// Files sit directly in the file store folder, named by their id as 32 hex digits without
    /// hyphens.
    /// </summary>
    private string FilePath(Guid file_id) => Path.Combine(_configuration.FileStoreDirectory, file_id.ToString("N"));

    /// <summary>
    /// Each call returns a new open connection that the caller disposes. The first call for this
    /// store instance also runs the schema script under the lock.
    /// </summary>
    private SqliteConnection Open()
    {
        var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = _configuration.SqliteDatabasePath }.ToString());
        connection.Open();
        lock (_initLock)
        {
            if (!_initialised)
            {
                Execute(connection, Schema);
                _initialised = true;
            }
        }
        return connection;
    }

    /// <summary>
    /// Adds every pair with AddWithValue, including parameters the SQL text does not reference.
    /// </summary>
    private static SqliteCommand Command(SqliteConnection connection, string sql, params (string Name, object Value)[] parameters)
    {
        var command = connection.CreateCommand();
        command.CommandText = sql;
        foreach (var (name, value) in parameters)
        {
            command.Parameters.AddWithValue(name, value);
        }
        return command;
    }

    /// <summary>
    /// Returns the affected row count, which the callers use as their success signal.
    /// </summary>
    private static int Execute(SqliteConnection connection, string sql, params (string Name, object Value)[] parameters)
    {
        using var command = Command(connection, sql, parameters);
        return command.ExecuteNonQuery();
    }

    private static long Scalar(SqliteConnection connection, string sql, params (string Name, object Value)[] parameters)
    {
        using var command = Command(connection, sql, parameters);
        return Convert.ToInt64(command.ExecuteScalar());
    }

    /// <summary>
    /// Collects all ids before returning, so callers can run further commands on the same
    /// connection without a reader still open, as DeleteQueue does with its deletes.
    /// </summary>
    private static List<Guid> ReadIds(SqliteConnection connection, string sql, params (string Name, object Value)[] parameters)
    {
        using var command = Command(connection, sql, parameters);
        using var reader = command.ExecuteReader();
        var ids = new List<Guid>();
        while (reader.Read())
        {
            ids.Add(reader.GetGuid(0));
        }
        return ids;
    }
}
