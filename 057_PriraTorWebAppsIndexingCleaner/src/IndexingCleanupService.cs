/*
 * Runs one of two long maintenance jobs over indexing items: a bulk index that dequeues and
 * indexes pending items through MediatR, and a cleanup that deletes old indexed items from file
 * storage and four SQL databases. Both Run methods share the state fields, which are set when a
 * run starts and cleared in a finally block; a run started while another is flagged returns at
 * once. Each job works in batches of up to 100 items, re-querying the read model after every
 * batch, and stops on cancellation or when every remaining item has already failed. Cleanup
 * fetches an item's event provider ids, skips items whose providers hold a recorded last event,
 * then deletes from file storage, the read, file and processor databases, and finally the event
 * store.
 */
using System.IO.Abstractions;
using Dapper;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Serilog;

namespace PriraTor.WebApps.Indexing.Cleaner;

/// <summary>
/// The mutable fields below are shared by both Run methods and are read through the Get properties
/// while a run is in progress.
/// </summary>
public class IndexingCleanupService
{
    private readonly IndexingReadContext _readModel;
    private readonly IMediator _mediator;
    private readonly IConfiguration _configuration;
    private readonly IFileSystem _fileSystem;
    private readonly IFileStorageRepository _fileStorageRepository;
    /// <summary>
    /// Keyed by "event", "file", "read" and "processor"; empty when the provider setting is
    /// unrecognised, in which case every lookup throws KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<string, string> _connectionStrings;
    /// <summary>
    /// Holds "sqlServer", "sqlSchema" or the fallback "sqlite"; the clean and guard methods only
    /// run SQL for the first two values.
    /// </summary>
    private readonly string _provider;
    private bool isRunning;
    private DateTime? olderThanDate;
    private string? runningOperation;
    /// <summary>
    /// Replaced by a new source at the start of each run and set to null when the run ends; Cancel
    /// only touches it while isRunning is true.
    /// </summary>
    CancellationTokenSource cancellationToken { get; set; } = new();
    private string? userId { get; set; }

    public IndexingCleanupService(
        IndexingReadContext readModel,
        IConfiguration configuration,
        IFileSystem fileSystem,
        IMediator mediator, IFileStorageRepository fileStorageRepository)
    {
        _readModel = readModel;
        // _configuration must be assigned before getConnectionStrings runs on the next line,
        // because that method reads it.
        _configuration = configuration;
        _fileSystem = fileSystem;
        (_connectionStrings, _provider) = getConnectionStrings();
        _mediator = mediator;
        _fileStorageRepository = fileStorageRepository;
    }

    /// <summary>
    /// Builds a new cleanup logger stamped with the current time; each job calls it only once its
    /// first batch is non-empty, so a run with nothing to do logs nothing.
    /// </summary>
    private ILogger GetLogger() => CleanupLoggerFactory.ForCleanup<IndexingCleanupService>(DateTimeOffset.Now, _fileSystem);

    public bool GetIsRunning => isRunning;
    public DateTime? GetRunningDate => olderThanDate;
    public string? GetRunningOperation => runningOperation;

    /// <summary>
    /// Returns true only when a run is flagged and its source can be cancelled. The job loops check
    /// the token after each item, so the item in progress still finishes.
    /// </summary>
    public async Task<bool> Cancel()
    {
        if (isRunning)
        {
            if (cancellationToken.Token.CanBeCanceled)
            {
                cancellationToken.Cancel();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns without doing anything if a run is already flagged. The finally block clears the
    /// date, token and flag even when BulkIndex throws, but runningOperation keeps the last name.
    /// </summary>
    public async Task RunBulkIndex(DateTime olderThanDate, string userId)
    {
        if (isRunning)
        {
            return;
        }

        try
        {
            isRunning = true;
            this.olderThanDate = olderThanDate;
            cancellationToken = new CancellationTokenSource();
            // Stored for IndexProcessedItemCommand inside BulkIndex; RunCleanup does not set it.
            this.userId = userId;
            runningOperation = "Bulk Index";
            await BulkIndex(olderThanDate);
        }
        finally
        {
            this.olderThanDate = default;
            cancellationToken = null;
            isRunning = false;
        }
    }

    public async Task RunCleanup(DateTime olderThanDate)
    {
        if (isRunning)
        {
            return;
        }

        try
        {
            isRunning = true;
            cancellationToken = new CancellationTokenSource();
            this.olderThanDate = olderThanDate;
            runningOperation = "Cleanup";
            await CleanItems(olderThanDate);
        }
        finally
        {
            this.olderThanDate = default;
            cancellationToken = null;
            isRunning = false;
        }
    }

    /// <summary>
    /// Selects items with status value 0 added before the cut-off date, 100 at a time, without
    /// change tracking.
    /// </summary>
    async Task BulkIndex(DateTime olderThanDate)
    {
        var items = await _readModel.Items.Where(y => y.Status == 0 && y.Added < olderThanDate)
            .Include(dto => dto.File)
            .Take(100)
            .AsNoTracking()
            .ToListAsync();

        if (items.Any())
        {
            var logger = GetLogger();
            logger.Information($"Starting indexing bulk index");

            var failedIds = new List<Guid>();

            while (items.Any())
            {
                logger.Information($"Bulk indexing {items.Count()} items older than {olderThanDate}");
                foreach (var item in items)
                {
                    try
                    {
                        // The index command is sent only after the dequeue succeeds; a throw from
                        // either marks the item failed and moves on.
                        await _mediator.Send(new DequeueItemCommand(item.Id));
                        await _mediator.Send(new IndexProcessedItemCommand(Guid.Empty,item.Id, userId));
                    }
                    catch (Exception e)
                    {
                        logger.Error(e, "An error occurred while indexing the item the items");
                        failedIds.Add(item.Id);
                    }
                    // Checked after every item, including failed ones, so cancellation ends the
                    // run between items.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        logger.Information("Cancellation Requested. Aborting bulk index");
                        return;
                    }
                }

                // The same query is re-run rather than paged, so the loop ends only when no
                // matching item remains or a guard returns; an item still matching after its
                // attempt comes back in the next batch.
                items = await _readModel.Items.Where(y => y.Status == 0 && y.Added < olderThanDate)
                    .Include(dto => dto.File)
                    .Take(100)
                    .AsNoTracking()
                    .ToListAsync();

                // Example: 3 items failed and the re-query returns exactly those 3, so the run
                // aborts; if it returns those 3 plus one new item, the loop goes on and retries
                // all 4.
                if (failedIds.Any() && items.Any() && items.All(y => failedIds.Contains(y.Id)))
                {
                    logger.Error("All remaining items have attempted to be indexed. Aborting bulk index");
                    return;
                }
            }

            logger.Information("Finished indexing bulk index");
        }
    }

    /// <summary>
    /// Selects items indexed before the cut-off date, with status value 2 and an attached file, 100
    /// at a time.
    /// </summary>
    async Task CleanItems(DateTime olderThanDate)
    {
        var items = await _readModel.Items.AsNoTracking()
            .Include(dto => dto.File)
            .Where(y => y.Indexed.HasValue && y.Indexed < olderThanDate && (int)y.Status == 2 && y.File != null)
            .Take(100).ToListAsync();

        if (items.Any())
        {
            var logger = GetLogger();
            logger.Information($"Starting indexing cleanup");

            // Ids of items that threw or were skipped, kept for the whole run so repeated attempts
            // can be recognised across batches.
            var invalidIds = new List<Guid>();
            // Counts only thrown exceptions; items skipped by the guards add to invalidIds but not
            // to this count.
            var errorCount = 0;
            
            while (items.Any())
            {
                logger.Information($"Cleaning up {items.Count()} items older than {olderThanDate}");
                foreach (var item in items)
                {
                    try
                    {
                        // Provider ids are read from the read database here and held in memory
                        // until cleanEvents, which runs after cleanRead has deleted the item's
                        // read rows.
                        var eventProviders = await getEventProviderIds(item, logger);

                        // When an item is skipped and it is the only item in the batch, the whole
                        // cleanup ends; in a larger batch the loop moves to the next item.
                        if (await guardDeletingLastEvent(eventProviders, logger))
                        {
                            logger.Warning("Skipping deleting item as it contains latest event");
                            invalidIds.Add(item.Id);
                            // Example: a batch of 1 holding the last event returns at once; in a
                            // batch of 5 the skipped item reappears in later batches until the
                            // all-invalid check stops the run.
                            if (items.Count == 1)
                            {
                                logger.Information("Final item contains last event. Completing cleanup");
                                return;
                            }

                            continue;
                        }

                        if (await guardDeletingLastProcessEvent(eventProviders, logger))
                        {
                            logger.Warning("Skipping deleting item as it contains latest process event");
                            invalidIds.Add(item.Id);
                            if (items.Count == 1)
                            {
                                logger.Information("Final item contains last process event. Completing cleanup");
                                return;
                            }

                            continue;
                        }

                        // Clean up filesystem first to prevent orphans
                        await cleanFileSystem(item.File?.Id, logger);
                        
                        // Clean up in order from "leaf" to "root"
                        await cleanRead(item.Id, item.File?.Id, logger);
                        await cleanFiles(item.Id, item.File?.Id, logger);
                        // The processor rows are deleted by item id, and the event rows by the
                        // provider ids gathered before any deletion.
                        await cleanProcessor(item.Id, logger);
                        await cleanEvents(eventProviders, logger);
                    }
                    catch (Exception e)
                    {
                        // A failure in any step leaves the later steps undone for this item; its
                        // id is recorded so repeats can be recognised.
                        logger.Error(e, "An error occured when cleaning the items");
                        invalidIds.Add(item.Id);
                        errorCount++;
                    }

                    if (cancellationToken.IsCancellationRequested)
                    {
                        logger.Information("Cancellation Requested. Aborting cleanup");
                        return;
                    }
                }

                items = await _readModel.Items.AsNoTracking()
                    .Include(dto => dto.File)
                    .Where(y => y.Indexed.HasValue && y.Indexed < olderThanDate && (int)y.Status == 2 && y.File != null)
                    .Take(100).ToListAsync();

                // Same stop rule as in BulkIndex: abort once every item the re-query returns has
                // already been skipped or has failed.
                if (invalidIds.Any() && items.Any() && items.All(y => invalidIds.Contains(y.Id)))
                {
                    logger.Error("All remaining items have attempted to be cleaned. Aborting cleanup");
                    return;
                }

                // Checked only after a full batch, so a run aborts at the end of the first batch
                // in which the total error count passes 100.
                if (errorCount > 100)
                {
                    logger.Error("Indexing Cleanup has exceeded maximum allowed errors. Aborting cleanup");
                    return;
                }
            }

            logger.Information("Finished indexing cleanup");
        }
    }
    
    /// <summary>
    /// Cleans up file chunks from the file storage system
    /// </summary>
    private async Task cleanFileSystem(Guid? FileId, ILogger logger)
    {
        // Items without a file have no stored chunks, so nothing is deleted.
        if (FileId is null) return;
        
        // Uses CancellationToken.None, so Cancel never interrupts a storage deletion already under
        // way.
        await _fileStorageRepository.Delete((Guid)FileId, CancellationToken.None);
        logger.Information("Cleaned file system for file id: {0}", FileId);
    }

    /// <summary>
    /// Cleans up indexing read model
    /// </summary>
    async Task cleanRead(Guid ItemId, Guid? FileId, ILogger logger)
    {
        // Each clean method opens its own connection from the dictionary; Dapper opens a closed
        // connection for the call, and every command gets a 120-second timeout.
        var readConnectionString = _connectionStrings["read"];
        await using var conn = new Microsoft.Data.SqlClient.SqlConnection(readConnectionString);

        // For any other provider value no SQL runs and nothing is logged.
        if (_provider == "sqlServer")
        {
            await conn.ExecuteAsync(SqlServerScripts.DeleteFromRead, new { Id = ItemId, File_Id = FileId },
                commandTimeout: 120);
            logger.Information($"Cleaned read model for item id {ItemId}");
            return;
        }

        if (_provider == "sqlSchema")
        {
            await conn.ExecuteAsync(SqlSchemaScripts.DeleteFromRead, new { Id = ItemId, File_Id = FileId },
                commandTimeout: 120);
            logger.Information($"Cleaned read model for item id {ItemId}");
            return;
        }
    }

    async Task cleanFiles(Guid ItemId, Guid? FileId, ILogger logger)
    {
        var fileConnectionString = _connectionStrings["file"];
        await using var conn = new Microsoft.Data.SqlClient.SqlConnection(fileConnectionString);

        if (_provider == "sqlServer")
        {
            // Subject ids linked to the file are read first and passed as a list, which Dapper
            // expands into a parameter list for the delete script.
            var fileSubjectIds =
                await conn.QueryAsync<Guid>(SqlServerScripts.GetFileSubjectIds, new { Id = FileId });
            await conn.ExecuteAsync(SqlServerScripts.DeleteFromFiles, new { Id = FileId, SubjectIds = fileSubjectIds.ToList() },
                commandTimeout: 120);
            logger.Information($"Cleaned files for item id {ItemId} and file id {FileId}");
            return;
        }

        if (_provider == "sqlSchema")
        {
            var fileSubjectIds =
                await conn.QueryAsync<Guid>(SqlSchemaScripts.GetFileSubjectIds, new { Id = FileId });
            await conn.ExecuteAsync(SqlSchemaScripts.DeleteFromFiles, new { Id = FileId, SubjectIds = fileSubjectIds.ToList() },
                commandTimeout: 120);
            logger.Information($"Cleaned files for item id {ItemId} and file id {FileId}");
            return;
        }
    }

    async Task cleanProcessor(Guid ItemId, ILogger logger)
    {
        var processorConnectionString = _connectionStrings["processor"];
        await using var conn = new Microsoft.Data.SqlClient.SqlConnection(processorConnectionString);

        // These two ifs have no return between them, but _provider holds one value, so at most one
        // branch runs.
        if (_provider == "sqlServer")
        {
            await conn.ExecuteAsync(sql: SqlServerScripts.DeleteFromProcessors, new { ItemId },
                commandTimeout: 120);
            logger.Information($"Cleaned processors for item id {ItemId}");
        }

        if (_provider == "sqlSchema")
        {
            await conn.ExecuteAsync(SqlSchemaScripts.DeleteFromProcessors, new { ItemId }, commandTimeout: 120);
            logger.Information($"Cleaned processors for item id {ItemId}");
        }
    }

    async Task cleanEvents(List<Guid> eventProviders, ILogger logger)
    {
        var eventConnectionString = _connectionStrings["event"];
        await using var conn = new Microsoft.Data.SqlClient.SqlConnection(eventConnectionString);

        if (_provider == "sqlServer")
        {
            // The provider id list is expanded by Dapper, so every event row for all of the item's
            // providers is removed in one command.
            await conn.ExecuteAsync(sql: SqlServerScripts.DeleteFromEvents,
                new { ProviderIds = eventProviders }, commandTimeout: 120);
            logger.Information("Cleaned events for processors " + string.Join(",", eventProviders));
            return;
        }

        if (_provider == "sqlSchema")
        {
            await conn.ExecuteAsync(SqlSchemaScripts.DeleteFromEvents, new { ProviderIds = eventProviders },
                commandTimeout: 120);
            logger.Information("Cleaned events for processors " + string.Join(",", eventProviders));
            return;
        }
    }

    /// <summary>
    /// Returns null only when the provider matches neither SQL variant; when the item has no file,
    /// Guid.Empty is sent as File_Id.
    /// </summary>
    async Task<List<Guid>?> getEventProviderIds(ItemDto item, ILogger logger)
    {
        var readConnectionString = _connectionStrings["read"];
        await using var conn = new Microsoft.Data.SqlClient.SqlConnection(readConnectionString);

        if (_provider == "sqlServer")
        {
            var providers =
                await conn.QueryAsync<Guid>(sql: SqlServerScripts.GetEventProvidersFromRead,
                    new { Id = item.Id, File_Id = item.File?.Id ?? Guid.Empty }, commandTimeout: 120);

            logger.Information("Retrieved event providers for item {0}: {1}", item.Id, providers.ToList());
            return providers.ToList();
        }

        if (_provider == "sqlSchema")
        {
            var providers =
                await conn.QueryAsync<Guid>(sql: SqlSchemaScripts.GetEventProvidersFromRead,
                    new { Id = item.Id, File_Id = item.File?.Id ?? Guid.Empty }, commandTimeout: 120);

            logger.Information("Retrieved event providers for item {0}: {1}", item.Id, providers.ToList());
            return providers.ToList();
        }

        return null;
    }

    /// <summary>
    /// Reads the recorded last event id from the read database's LastEvent table, using only the
    /// first row, then asks the event store whether that event belongs to any of the given
    /// providers. The first boolean returned is the answer; an empty result gives false.
    /// </summary>
    async Task<bool> guardDeletingLastEvent(List<Guid> providers, ILogger logger)
    {
        var readConnectionString = _connectionStrings["read"];
        await using var conn = new Microsoft.Data.SqlClient.SqlConnection(readConnectionString);

        var lastEventIds = Enumerable.Empty<Guid>();
        if (_provider == "sqlServer")
        {
            lastEventIds = await conn.QueryAsync<Guid>("Select eventId from LastEvent");
        }
        else if (_provider == "sqlSchema")
        {
            lastEventIds = await conn.QueryAsync<Guid>("Select eventId from [IndexingRead].[LastEvent]");
        }

        logger.Information("Checking if item contains last event. Last event id: {0}", lastEventIds.FirstOrDefault());

        var eventConnectionString = _connectionStrings["event"];
        await using var eventConnection = new Microsoft.Data.SqlClient.SqlConnection(eventConnectionString);

        if (_provider == "sqlServer")
        {
            return (await eventConnection.QueryAsync<bool>(sql: SqlServerScripts.ContainsLastEvent,
                new { Id = lastEventIds.FirstOrDefault(), ProviderIds = providers }, commandTimeout: 120)
            ).FirstOrDefault();
        }

        if (_provider == "sqlSchema")
        {
            return (await eventConnection.QueryAsync<bool>(sql: SqlSchemaScripts.ContainsLastEvent,
                new { Id = lastEventIds.FirstOrDefault(), ProviderIds = providers }, commandTimeout: 120)
            ).FirstOrDefault();
        }

        return false;
    }

    /// <summary>
    /// Same check as guardDeletingLastEvent, but the last event id comes from the process manager's
    /// LastEvent table, read through the "processor" connection and its id column.
    /// </summary>
    async Task<bool> guardDeletingLastProcessEvent(List<Guid> providers, ILogger logger)
    {
        var readConnectionString = _connectionStrings["processor"];
        await using var conn = new Microsoft.Data.SqlClient.SqlConnection(readConnectionString);

        var lastEventIds = Enumerable.Empty<Guid>();
        if (_provider == "sqlServer")
        {
            lastEventIds = await conn.QueryAsync<Guid>("Select id from LastEvent");
        }
        else if (_provider == "sqlSchema")
        {
            lastEventIds = await conn.QueryAsync<Guid>("Select id from [IndexingProcessManager].[LastEvent]");
        }

        logger.Information("Checking if item contains last event from process manager. Last event id: {0}",
            lastEventIds.FirstOrDefault());

        var eventConnectionString = _connectionStrings["event"];
        await using var eventConnection = new Microsoft.Data.SqlClient.SqlConnection(eventConnectionString);

        if (_provider == "sqlServer")
        {
            return (await eventConnection.QueryAsync<bool>(sql: SqlServerScripts.ContainsLastEvent,
                new { Id = lastEventIds.FirstOrDefault(), ProviderIds = providers }, commandTimeout: 120)
            ).FirstOrDefault();
        }

        if (_provider == "sqlSchema")
        {
            return (await eventConnection.QueryAsync<bool>(sql: SqlSchemaScripts.ContainsLastEvent,
                new { Id = lastEventIds.FirstOrDefault(), ProviderIds = providers }, commandTimeout: 120)
            ).FirstOrDefault();
        }

        return false;
    }

    (Dictionary<string, string>, string) getConnectionStrings()
    {
        // Chooses connection strings by the event store provider setting; each branch reads four
        // keys whose paths differ only in the provider segment.
        switch (_configuration["apps:indexing:event:store:provider"])
        {
            case "sqlServer":
            {
                // A missing key yields null, which is stored in the dictionary as is and only
                // fails later when a connection is built or used.
                var eventStore = _configuration["apps:indexing:event:store:sqlServer:connectionString"];
                var fileStore = _configuration["apps:indexing:files:db:sqlServer:connectionString"];
                var read = _configuration["apps:indexing:read:sqlServer:connectionString"];
                var processor = _configuration["apps:indexing:processManager:sqlServer:connectionString"];
                return (new Dictionary<string, string>
                {
                    { "event", eventStore },
                    { "file", fileStore },
                    { "read", read },
                    { "processor", processor }
                }, "sqlServer");
            }
            case "sqlSchema":
            {
                var eventStore = _configuration["apps:indexing:event:store:sqlSchema:connectionString"];
                var fileStore = _configuration["apps:indexing:files:db:sqlSchema:connectionString"];
                var read = _configuration["apps:indexing:read:sqlSchema:connectionString"];
                var processor = _configuration["apps:indexing:processManager:sqlSchema:connectionString"];
                return (new Dictionary<string, string>
                {
                    { "event", eventStore },
                    { "file", fileStore },
                    { "read", read },
                    { "processor", processor }
                }, "sqlSchema");
            }
        }

        // Any other or missing provider value yields an empty dictionary and "sqlite", so no clean
        // or guard method runs SQL.
        return (new Dictionary<string, string>(), "sqlite");
    }
}
