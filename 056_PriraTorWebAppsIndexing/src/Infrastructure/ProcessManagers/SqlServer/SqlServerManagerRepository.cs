/*
 * Stores four kinds of process managers (create-item, pre-process, process and process V2) as rows
 * in SQL Server tables through Dapper, all on the one connection and transaction the caller passes
 * in. For writes, each manager is turned into a momento whose properties fill the SQL parameters;
 * for reads, a momento row is turned back into a manager by a matching restore overload. Create
 * inserts a row only for a manager that is not yet completed. Save deletes the row once the
 * manager is completed and otherwise updates its columns. Both then append the manager's commands
 * to one queue that the caller reads through Commands.
 */
using Microsoft.Data.SqlClient;
using MediatR;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using Dapper;
using PriraTor.WebApps.Indexing.Domain.ProcessManagers.PreProcessItem;
using PriraTor.WebApps.Indexing.Domain.ProcessManagers.ProcessItem;
using PriraTor.WebApps.Indexing.ProcessManagers;
using PriraTor.WebApps.Indexing.ProcessManagers.CreateNewItem;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItem;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2;

namespace PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.SqlServer
{
    /// <summary>
    /// One instance serves four repository interfaces, so several Find, FindForItem and
    /// FindIncomplete methods share a name and parameter list and must be explicit interface
    /// implementations told apart by their return types.
    /// </summary>
    internal class SqlServerManagerRepository :
        ICreateItemManagerRepository,
        IProcessItemManagerRepository,
        IPreProcessingItemManagerRepository,
        IProcessItemV2ManagerRepository
    {
        /// <summary>
        /// Every statement passes _txn, so reads in this repository see rows written earlier in the
        /// same transaction, and nothing is committed or rolled back here.
        /// </summary>
        private readonly SqlConnection _conn;
        private readonly SqlTransaction _txn;

        /// <summary>
        /// Collects commands from every manager given to Create or Save, in call order. Nothing in
        /// this class clears it, so it grows for the life of the instance.
        /// </summary>
        private readonly Queue<IRequest> _commands = new Queue<IRequest>();

        public SqlServerManagerRepository(SqlConnection conn, SqlTransaction txn)
        {
            _conn = conn;
            _txn = txn;
        }

        /// <summary>
        /// Exposed as a plain enumerable, so reading it does not dequeue anything.
        /// </summary>
        public IEnumerable<IRequest> Commands => _commands;

        /// <summary>
        /// Returns null through restore when no CreateManager row has the id, even though the
        /// return type is not marked nullable.
        /// </summary>
        async Task<CreateItemManager> IManagerRepository<CreateItemManager, CreateItemManagerMomento>.Find(Guid id)
        {
            return restore(
                await _conn.QueryFirstOrDefaultAsync<CreateItemManagerMomento>(
                    "SELECT TOP 1 * FROM [dbo].[CreateManager] WHERE id = @id",
                    new
                    {
                        id
                    },
                    _txn));
        }

        async Task<ProcessItemV2Manager> IManagerRepository<ProcessItemV2Manager, ProcessItemV2ManagerMomento>.Find(Guid id)
        {
            return restore(
                await _conn.QueryFirstOrDefaultAsync<ProcessItemV2ManagerMomento>(
                    "SELECT TOP 1 * FROM [dbo].[ProcessItemV2Manager] WHERE id = @id",
                    new { id },
                    _txn));
        }

        /// <summary>
        /// A manager that is already completed when created gets no row, but its commands are still
        /// queued, so its work can be dispatched without persisting its state.
        /// </summary>
        public async Task Create(ProcessItemV2Manager manager)
        {
            var momento = manager.CreateMomento();

            if (!manager.Completed)
            {
                await _conn.ExecuteAsync(
                    "INSERT INTO [dbo].[ProcessItemV2Manager] (id, completed, indexed, status, actionId, currentStage, itemId, jobId, nextStage, stageStatus) VALUES (@id, @completed, @indexed, @status, @actionId, @currentStage, @itemId, @jobId, @nextStage, @stageStatus)",
                    momento,
                    _txn);
            }

            addCommands(manager);
        }

        /// <summary>
        /// The Select is deferred, so each momento is restored only when the caller enumerates the
        /// result.
        /// </summary>
        public async Task<IEnumerable<ProcessItemV2Manager>> FindIncomplete()
        {
            return (await _conn.QueryAsync<ProcessItemV2ManagerMomento>(
                "SELECT * FROM [dbo].[ProcessItemV2Manager] WHERE completed = 0", null,
                _txn)).Select(restore);
        }

        /// <summary>
        /// Looks up by itemId rather than by manager id and returns null when nothing matches.
        /// </summary>
        public async Task<ProcessItemV2Manager> FindForItem(Guid id)
        {
            return restore(
                await _conn.QueryFirstOrDefaultAsync<ProcessItemV2ManagerMomento>(
                    "SELECT TOP 1 * FROM [dbo].[ProcessItemV2Manager] WHERE itemId = @id",
                    new { id },
                    _txn));
        }

        /// <summary>
        /// Relies on Save deleting completed rows, so completed = 0 picks out every manager still
        /// stored for this table.
        /// </summary>
        async Task<IEnumerable<CreateItemManager>> IManagerRepository<CreateItemManager, CreateItemManagerMomento>.FindIncomplete()
        {
            return (await _conn.QueryAsync<CreateItemManagerMomento>(
                "SELECT * FROM [dbo].[CreateManager] WHERE completed = 0", null,
                _txn)).Select(restore);
        }

        /// <summary>
        /// The cancellation token is accepted but not passed to Dapper, so these statements cannot
        /// be cancelled through it.
        /// </summary>
        public async Task Save(CreateItemManager manager, CancellationToken cancellationToken = default)
        {
            var momento = manager.CreateMomento();

            // A completed manager is deleted instead of updated, so a later Find for its id
            // returns null rather than a completed manager.
            if (manager.Completed)
            {
                await _conn.ExecuteAsync(
                    "DELETE FROM [dbo].[CreateManager] WHERE id = @id",
                    momento,
                    _txn);
            }
            else
            {
                // Only preProcessorId, completed and itemId are written back; id is used solely to
                // pick the row.
                await _conn.ExecuteAsync(
                    "UPDATE [dbo].[CreateManager] SET preProcessorId = @preProcessorId, completed = @completed, itemId = @itemId WHERE id = @id",
                    momento,
                    _txn);
            }

            // Commands are queued after the SQL runs, so if the statement throws, nothing from
            // this manager is added.
            addCommands(manager);
        }

        async Task<IEnumerable<ProcessItemManager>> IManagerRepository<ProcessItemManager, ProcessItemManagerMomento>.FindIncomplete()
        {
            return (await _conn.QueryAsync<ProcessItemManagerMomento>(
                "SELECT * FROM [dbo].[ProcessManager] WHERE completed = 0", null,
                _txn)).Select(restore);
        }

        /// <summary>
        /// Follows the same delete-or-update rule as the other Save overloads, with the update
        /// writing every stored column except id.
        /// </summary>
        public async Task Save(ProcessItemV2Manager manager, CancellationToken cancellationToken = default)
        {
            var momento = manager.CreateMomento();

            if (manager.Completed)
            {
                await _conn.ExecuteAsync(
                    "DELETE FROM [dbo].[ProcessItemV2Manager] WHERE id = @id",
                    momento,
                    _txn);
            }
            else
            {
                await _conn.ExecuteAsync(
                    "UPDATE [dbo].[ProcessItemV2Manager] SET completed = @completed, indexed = @indexed, status = @status, actionId = @actionId, currentStage = @currentStage, itemId = @itemId, jobId = @jobId, nextStage = @nextStage, stageStatus = @stageStatus WHERE id = @id",
                    momento,
                    _txn);
            }

            addCommands(manager);
        }

        /// <summary>
        /// Matches on itemId, so for an item with a CreateManager row this yields that manager, or
        /// null when none exists.
        /// </summary>
        async Task<CreateItemManager> ICreateItemManagerRepository.FindForItem(Guid itemId)
        {
            return restore(
                await _conn.QueryFirstOrDefaultAsync<CreateItemManagerMomento>(
                    "SELECT TOP 1 * FROM [dbo].[CreateManager] WHERE itemId = @itemId",
                    new
                    {
                        itemId
                    },
                    _txn));
        }

        public async Task Create(CreateItemManager manager)
        {
            var momento = manager.CreateMomento();

            if (!manager.Completed)
            {
                await _conn.ExecuteAsync(
                    "INSERT INTO [dbo].[CreateManager] (id, preProcessorId, completed, itemId) VALUES (@id, @preProcessorId, @completed, @itemId)",
                    momento,
                    _txn);
            }

            addCommands(manager);
        }

        /// <summary>
        /// Unlike the other restore overloads, this one rebuilds the manager through the static
        /// Restore factory instead of Create followed by SetMomento.
        /// </summary>
        private static CreateItemManager? restore(CreateItemManagerMomento? momento)
        {
            if (momento != null)
            {
                return CreateItemManager.Restore(momento);
            }

            return null;
        }

        /// <summary>
        /// This Find is public and serves the process-item interface; the Find methods for the
        /// other manager types are explicit.
        /// </summary>
        public async Task<ProcessItemManager> Find(Guid id)
        {
            return restore(
                await _conn.QueryFirstOrDefaultAsync<ProcessItemManagerMomento>(
                    "SELECT TOP 1 * FROM [dbo].[ProcessManager] WHERE id = @id",
                    new
                    {
                        id
                    },
                    _txn));
        }

        public async Task Create(ProcessItemManager manager)
        {
            var momento = manager.CreateMomento();

            // Tests momento.Completed rather than manager.Completed, taking the value from the
            // snapshot just made.
            if (!momento.Completed)
            {
                // Inserts stageId, stageStatus and enqueue, the columns this table holds for the
                // process stage.
                await _conn.ExecuteAsync(
                    "INSERT INTO [dbo].[ProcessManager] (id, completed, status, stageId, stageStatus, itemId, enqueue) VALUES (@id, @completed, @status, @stageId, @stageStatus, @itemId, @enqueue)",
                    momento,
                    _txn);
            }

            addCommands(manager);
        }

        /// <summary>
        /// A completed manager's row is removed; otherwise all six stored fields are overwritten
        /// from the momento, keyed by id.
        /// </summary>
        public async Task Save(ProcessItemManager manager, CancellationToken cancellationToken = default)
        {
            var momento = manager.CreateMomento();

            if (manager.Completed)
            {
                //delete here
                await _conn.ExecuteAsync(
                    "DELETE FROM [dbo].[ProcessManager] WHERE id = @id",
                    momento,
                    _txn);
            }
            else
            {
                //update here
                await _conn.ExecuteAsync(@"
UPDATE [dbo].[ProcessManager] 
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
        /// Returns null for a missing row; otherwise builds a blank manager with Create and lets
        /// SetMomento overwrite its state.
        /// </summary>
        private static ProcessItemManager? restore(ProcessItemManagerMomento? momento)
        {
            if (momento == null)
            {
                return null;
            }

            // Create supplies the instance; its initial values matter only where SetMomento does
            // not replace them.
            var manager = ProcessItemManager.Create();

            manager.SetMomento(momento);
            
            return manager;
        }

        /// <summary>
        /// Same null-or-rebuild steps as the ProcessItemManager overload, for the V2 type.
        /// </summary>
        private static ProcessItemV2Manager? restore(ProcessItemV2ManagerMomento? momento)
        {
            if (momento == null)
            {
                return null;
            }

            var manager = ProcessItemV2Manager.Create();
            manager.SetMomento(momento);
            return manager;
        }

        /// <summary>
        /// Returns null when no PreProcessManager row has the id.
        /// </summary>
        async Task<PreProcessItemManager> IManagerRepository<PreProcessItemManager, PreProcessItemManagerMomento>.Find(Guid id)
        {
            return restore(await _conn.QueryFirstOrDefaultAsync<PreProcessItemManagerMomento>("SELECT TOP 1 * FROM [dbo].[PreProcessManager] WHERE id = @id", new { id = id }, _txn));
        }

        /// <summary>
        /// The parameter is named id but is compared with the itemId column.
        /// </summary>
        async Task<PreProcessItemManager> IPreProcessingItemManagerRepository.FindForItem(Guid id)
        {
            return restore(await _conn.QueryFirstOrDefaultAsync<PreProcessItemManagerMomento>("SELECT TOP 1 * FROM [dbo].[PreProcessManager] WHERE itemId = @id", new { id = id }, _txn));
        }

        public async Task Create(PreProcessItemManager manager)
        {
            var momento = manager.CreateMomento();

            // Like the other Create methods, a manager that starts out completed is not stored but
            // still contributes its commands.
            if (!momento.Completed)
            {
                await _conn.ExecuteAsync(@"
INSERT INTO [dbo].[PreProcessManager] 
(id, itemId, completed, stageId, stageStatus, indexed, status, actionId, routeQueueId) 
VALUES 
(@id, @itemId, @completed, @stageId, @stageStatus, @indexed, @status, @actionId, @routeQueueId)",
                    momento,
                    _txn);
            }

            addCommands(manager);
        }

        /// <summary>
        /// Each returned row has completed = 0 and is restored when the result is enumerated.
        /// </summary>
        async Task<IEnumerable<PreProcessItemManager>> IManagerRepository<PreProcessItemManager, PreProcessItemManagerMomento>.FindIncomplete()
        {
            return (await _conn.QueryAsync<PreProcessItemManagerMomento>(
                "SELECT * FROM [dbo].[PreProcessManager] WHERE completed = 0", null,
                _txn)).Select(restore);
        }

        /// <summary>
        /// Completed managers lose their row; otherwise itemId, stage, status, actionId and
        /// routeQueueId are rewritten for the row with this id.
        /// </summary>
        public async Task Save(PreProcessItemManager manager, CancellationToken cancellationToken = default)
        {
            var momento = manager.CreateMomento();

            if (manager.Completed)
            {
                await _conn.ExecuteAsync(
                    "DELETE FROM [dbo].[PreProcessManager] WHERE id = @id",
                    momento,
                    _txn);
            }
            else
            {
                //update here
                await _conn.ExecuteAsync(@"
UPDATE [dbo].[PreProcessManager] 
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
            // Runs after either branch, so a completing manager's last commands are still queued.
            addCommands(manager);
        }

        /// <summary>
        /// Turns a PreProcessManager row into a manager, or gives null for a missing row.
        /// </summary>
        private static PreProcessItemManager? restore(PreProcessItemManagerMomento? momento)
        {
            if (momento == null)
            {
                return null;
            }

            var manager = PreProcessItemManager.Create();

            manager.SetMomento(momento);
            
            return manager;
        }

        /// <summary>
        /// Copies the manager's commands into the shared queue in their order. Commands from
        /// managers saved earlier stay ahead of them.
        /// </summary>
        private void addCommands(IManager manager)
        {
            foreach (var cmd in manager.Commands)
            {
                _commands.Enqueue(cmd);
            }
        }
    }
}
