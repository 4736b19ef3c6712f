/*
 * Stores four kinds of indexing process manager (create-item, process-item, process-item V2 and
 * pre-process-item) as rows in tables under the IndexingProcessManager schema, using Dapper on a
 * connection and transaction supplied by the caller. For writes, each manager is turned into a
 * momento whose properties fill the SQL parameters. For reads, the row is mapped to a momento and
 * rebuilt by a private restore overload for that type. Create inserts a row only when the manager
 * is not yet completed. Save deletes the row once the manager is completed and otherwise updates
 * every column by id. Every Create and Save also appends the manager's pending commands to one
 * queue, which the caller reads through Commands.
 */
namespace PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.SqlSchema;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Application.ProcessManagers;
using Dapper;
using MediatR;
using Microsoft.Data.SqlClient;
using PriraTor.WebApps.Indexing.Domain.ProcessManagers.PreProcessItem;
using PriraTor.WebApps.Indexing.Domain.ProcessManagers.ProcessItem;
using PriraTor.WebApps.Indexing.ProcessManagers;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItem;
using PriraTor.WebApps.Indexing.ProcessManagers.CreateNewItem;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2;

/// <summary>
/// Several interfaces need Find, FindForItem and FindIncomplete with the same Guid or empty
/// parameter lists, so all but one of each are explicit interface members, reachable only through
/// an interface-typed reference.
/// </summary>
internal class SqlSchemaManagerRepository : 
    ICreateItemManagerRepository, 
    IProcessItemManagerRepository,
    IPreProcessingItemManagerRepository,
    IProcessItemV2ManagerRepository
{
    private readonly SqlConnection _conn;
    /// <summary>
    /// Every query and command below passes this transaction, so reads see uncommitted writes made
    /// earlier through the same instance; commit and rollback happen outside this class.
    /// </summary>
    private readonly SqlTransaction _txn;
    /// <summary>
    /// Commands are kept in call order across all managers, and in each manager's own order within
    /// one call; nothing in this class ever dequeues or clears them.
    /// </summary>
    private readonly Queue<IRequest> _commands = new();
    
    public SqlSchemaManagerRepository(SqlConnection conn, SqlTransaction txn)
    {
        _conn = conn;
        _txn = txn;
    }

    /// <summary>
    /// The live queue is returned, so enumerating it does not remove anything and it reflects later
    /// Create and Save calls.
    /// </summary>
    public IEnumerable<IRequest> Commands => _commands;

    /// <summary>
    /// QueryFirstOrDefaultAsync yields null when no row matches, and restore passes that null
    /// through, so a missing id gives a null manager rather than an exception.
    /// </summary>
    async Task<CreateItemManager> IManagerRepository<CreateItemManager, CreateItemManagerMomento>.Find(Guid id)
    {
        return restore(await _conn.QueryFirstOrDefaultAsync<CreateItemManagerMomento>(@"SELECT TOP 1 * FROM [IndexingProcessManager].[CreateManager] WHERE id = @id",
            new { id },
            _txn));
    }

    public async Task Save(ProcessItemV2Manager manager, CancellationToken cancellationToken = default)
    {
        var momento = manager.CreateMomento();
        // A completed manager's row is removed instead of updated, so FindIncomplete and the Find
        // methods stop returning it; the UPDATE branch therefore only ever runs with completed
        // false.
        if (manager.Completed)
        {
            await _conn.ExecuteAsync(@"DELETE FROM [IndexingProcessManager].[ProcessItemV2Manager] WHERE id = @id", momento, _txn);
        }
        else
        {
            await _conn.ExecuteAsync(
                @"UPDATE [IndexingProcessManager].[ProcessItemV2Manager] SET completed = @completed, indexed = @indexed, status = @status, actionId = @actionId, currentStage = @currentStage, itemId = @itemId, jobId = @jobId, nextStage = @nextStage, stageStatus = @stageStatus WHERE id = @id",
                momento,
                _txn);
        }
        // Commands are queued on both branches, so a finishing manager's final commands are not
        // lost when its row is deleted.
        addCommands(manager);
    }
    public async Task Create(ProcessItemV2Manager manager)
    {
        var momento = manager.CreateMomento();
        // A manager that is already completed when created never gets a row, but its commands are
        // still queued below.
        if (!manager.Completed)
        {
            await _conn.ExecuteAsync(@"INSERT INTO [IndexingProcessManager].[ProcessItemV2Manager] (id, completed, indexed, status, actionId, currentStage, itemId, jobId, nextStage, stageStatus) VALUES (@id, @completed, @indexed, @status, @actionId, @currentStage, @itemId, @jobId, @nextStage, @stageStatus)",
                momento,
                _txn);
        }
        addCommands(manager);
    }
    
    
    public async Task<IEnumerable<ProcessItemV2Manager>> FindIncomplete()
    {
        // The transaction is passed by name because the third positional parameter of QueryAsync
        // is the parameter object, which this query does not need.
        var results = await _conn.QueryAsync<ProcessItemV2ManagerMomento>(@"SELECT * FROM [IndexingProcessManager].[ProcessItemV2Manager] WHERE completed = 0", transaction: _txn);
        // Select is lazy, so restore runs for each row only when the caller enumerates the result.
        return results.Select(restore);
    }

    
    
    /// <summary>
    /// Looks up by itemId rather than id. TOP 1 has no ORDER BY, so if several rows share an
    /// itemId, which one is returned is not defined.
    /// </summary>
    public async Task<ProcessItemV2Manager> FindForItem(Guid id)
        => restore(await _conn.QueryFirstOrDefaultAsync<ProcessItemV2ManagerMomento>(@"SELECT TOP 1 * FROM [IndexingProcessManager].[ProcessItemV2Manager] WHERE itemId = @id", new { id }, _txn));

    
    /// <summary>
    /// This is explicit because the public FindForItem(Guid) above already serves the V2 manager
    /// with the same parameter list.
    /// </summary>
    async Task<CreateItemManager> ICreateItemManagerRepository.FindForItem(Guid itemId)
    {
        return restore(await _conn.QueryFirstOrDefaultAsync<CreateItemManagerMomento>(@"SELECT TOP 1 * FROM [IndexingProcessManager].[CreateManager] WHERE itemId = @itemId",
            new { itemId },
            _txn));
    }

    public async Task Create(CreateItemManager manager)
    {
        var momento = manager.CreateMomento();
        if (!manager.Completed)
        {
            await _conn.ExecuteAsync(@"INSERT INTO [IndexingProcessManager].[CreateManager] (id, preProcessorId, completed, itemId) VALUES (@id, @preProcessorId, @completed, @itemId)",
                momento,
                _txn);
        }
        addCommands(manager);
    }

    /// <summary>
    /// This is explicit because the public Find(Guid) belongs to ProcessItemManager.
    /// </summary>
    async Task<ProcessItemV2Manager> IManagerRepository<ProcessItemV2Manager, ProcessItemV2ManagerMomento>.Find(Guid id)
    {
        return restore(await _conn.QueryFirstOrDefaultAsync<ProcessItemV2ManagerMomento>(@"SELECT TOP 1 * FROM [IndexingProcessManager].[ProcessItemV2Manager] WHERE id = @id",
            new { id },
            _txn));
    }

    async Task<IEnumerable<CreateItemManager>> IManagerRepository<CreateItemManager, CreateItemManagerMomento>.FindIncomplete()
    {
        var results = await _conn.QueryAsync<CreateItemManagerMomento>(@"SELECT * FROM [IndexingProcessManager].[CreateManager] WHERE completed = 0", transaction: _txn);
        // Select(restore) binds to the CreateItemManagerMomento overload, because the overload is
        // picked from the element type of results.
        return results.Select(restore);
    }

    public async Task Save(CreateItemManager manager, CancellationToken cancellationToken = default)
    {
        var momento = manager.CreateMomento();
        if (manager.Completed)
        {
            await _conn.ExecuteAsync(@"DELETE FROM [IndexingProcessManager].[CreateManager] WHERE id = @id", momento, _txn);
        }
        else
        {
            await _conn.ExecuteAsync(
                @"UPDATE [IndexingProcessManager].[CreateManager] SET preProcessorId = @preProcessorId, completed = @completed, itemId = @itemId WHERE id = @id",
                momento,
                _txn);
        }
        addCommands(manager);
    }

    /// <summary>
    /// Unlike the other three restore overloads, this one rebuilds through a static Restore factory
    /// rather than Create followed by SetMomento.
    /// </summary>
    private static CreateItemManager? restore(CreateItemManagerMomento? momento)
    {
        if (momento != null) return CreateItemManager.Restore(momento);
        return null;
    }


    public async Task<ProcessItemManager?> Find(Guid id)
    {
        var momento = await _conn.QueryFirstOrDefaultAsync<ProcessItemManagerMomento>(
            @"SELECT TOP 1 * FROM [IndexingProcessManager].[ProcessManager] WHERE id = @id",
            new { id },
            _txn);

        return restore(momento);
    }
    public async Task Create(ProcessItemManager manager)
    {
        var momento = manager.CreateMomento();

        // This checks the momento's Completed flag, while the other Create methods check
        // manager.Completed; the INSERT is skipped for a completed manager either way.
        if (momento.Completed == false)
        {
            await _conn.ExecuteAsync(@"INSERT INTO [IndexingProcessManager].[ProcessManager] (id, completed, status, stageId, stageStatus, itemId, enqueue) VALUES (@id, @completed, @status, @stageId, @stageStatus, @itemId, @enqueue)",
                momento,
                _txn);   
        }
        
        addCommands(manager);
    }

    

    async Task<IEnumerable<ProcessItemManager>> IManagerRepository<ProcessItemManager, ProcessItemManagerMomento>.FindIncomplete()
    {
        var results = await _conn.QueryAsync<ProcessItemManagerMomento>(@"SELECT * FROM [IndexingProcessManager].[ProcessManager] WHERE completed = 0", transaction: _txn);
        return results.Select(restore);
    }

    public async Task Save(ProcessItemManager manager, CancellationToken cancellationToken = default)
    {
        var momento = manager.CreateMomento();
        if (manager.Completed)
        {
            await _conn.ExecuteAsync(@"DELETE FROM [IndexingProcessManager].[ProcessManager] WHERE id = @id", momento, _txn);
        }
        else
        {
            // Every column except id is overwritten from the momento, so any field the manager
            // leaves unset is written as its default.
            await _conn.ExecuteAsync(@"
UPDATE [IndexingProcessManager].[ProcessManager] 
SET
completed = @completed,
status = @status,
stageId = @stageId,
stageStatus = @stageStatus,
itemId = @itemId,
enqueue = @enqueue
WHERE 
id = @id
",
                momento,
                _txn);
        }
        addCommands(manager);
    }

    /// <summary>
    /// The manager starts blank from Create and then takes all of its state from the stored
    /// momento; a null momento, meaning no row, gives null.
    /// </summary>
    private static ProcessItemManager? restore(ProcessItemManagerMomento? momento)
    {
        if (momento == null) return null;
        var manager = ProcessItemManager.Create();
        manager.SetMomento(momento);
        return manager;
    }

    private static ProcessItemV2Manager? restore(ProcessItemV2ManagerMomento? momento)
    {
        if (momento == null) return null;
        var manager = ProcessItemV2Manager.Create();
        manager.SetMomento(momento);
        return manager;
    }
    

    async Task<PreProcessItemManager?> IManagerRepository<PreProcessItemManager, PreProcessItemManagerMomento>.Find(Guid id)
    {
        var momento = await _conn.QueryFirstOrDefaultAsync<PreProcessItemManagerMomento>(
            @"SELECT TOP 1 * FROM [IndexingProcessManager].[PreProcessManager] WHERE id = @id",
            new { id },
            _txn);

        return restore(momento);
    }
    
    
    /// <summary>
    /// Like the other FindForItem lookups, this matches on itemId, and TOP 1 picks an unspecified
    /// row if several match.
    /// </summary>
    async Task<PreProcessItemManager?> IPreProcessingItemManagerRepository.FindForItem(Guid id)
    {
        var momento = await _conn.QueryFirstOrDefaultAsync<PreProcessItemManagerMomento>(
            @"SELECT TOP 1 * FROM [IndexingProcessManager].[PreProcessManager] WHERE itemId = @id",
            new { id },
            _txn);

        return restore(momento);
    }

    public async Task Create(PreProcessItemManager manager)
    {
        var momento = manager.CreateMomento();
        
        if (momento.Completed == false)
        {
            // The column list and VALUES names must match the momento's property names, since
            // Dapper binds each @name to the property of that name.
            await _conn.ExecuteAsync(@"
INSERT INTO [IndexingProcessManager].[PreProcessManager] 
(id, itemId, completed, stageId, stageStatus, indexed, status, actionId, routeQueueId) 
VALUES 
(@id, @itemId, @completed, @stageId, @stageStatus, @indexed, @status, @actionId, @routeQueueId)",
                momento,
                _txn);   
        }
        addCommands(manager);
    }

    async Task<IEnumerable<PreProcessItemManager>> IManagerRepository<PreProcessItemManager, PreProcessItemManagerMomento>.FindIncomplete()
    {
        var results = await _conn.QueryAsync<PreProcessItemManagerMomento>(@"SELECT * FROM [IndexingProcessManager].[PreProcessManager] WHERE completed = 0", transaction: _txn);
        return results.Select(restore);
    }

    public async Task Save(PreProcessItemManager manager, CancellationToken cancellationToken = default)
    {
        var momento = manager.CreateMomento();
        // Deleted once completed, as for the other manager types, so PreProcessManager holds only
        // rows still in progress.
        if (manager.Completed)
        {
            await _conn.ExecuteAsync(@"DELETE FROM [IndexingProcessManager].[PreProcessManager] WHERE id = @id", momento, _txn);
        }
        else
        {
            await _conn.ExecuteAsync(@"
UPDATE [IndexingProcessManager].[PreProcessManager] 
SET
itemId = @itemId,
completed = @completed,
stageId = @stageId,
stageStatus = @stageStatus,
indexed = @indexed,
status = @status,
actionId = @actionId,
routeQueueId = @routeQueueId
WHERE 
id = @id
",
                momento,
                _txn);
        }
        addCommands(manager);
    }

    private static PreProcessItemManager? restore(PreProcessItemManagerMomento? momento)
    {
        if (momento == null) return null;
        var manager = PreProcessItemManager.Create();
        manager.SetMomento(momento);
        return manager;
    }
    
    
    /// <summary>
    /// Each call copies whatever manager.Commands returns at that moment. Nothing here clears the
    /// manager's list, so saving the same instance twice enqueues those commands again unless the
    /// manager itself drops them.
    /// </summary>
    private void addCommands(IManager manager)
    {
        foreach (var command in manager.Commands)
        {
            _commands.Enqueue(command);
        }
    }
}
