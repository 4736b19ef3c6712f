/*
 * Coordinates one batch of process-manager work in memory. Begin takes a single-slot semaphore
 * shared by every instance. The four repositories built here push their managers' commands onto
 * this instance's queue, and Commit records the last handled event before sending the queued
 * commands through MediatR in order. The expected sequence is Begin, then repository calls and
 * SetLastHandled, then Commit or Rollback, then Dispose, which releases the semaphore. Because the
 * semaphore and the committed event id are static, only one unit of work runs at a time across the
 * process, and each sees the position the previous one committed.
 */
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.ProcessManagers.PreProcessItem;
using PriraTor.WebApps.Indexing.ProcessManagers;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItem;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2;
using MediatR;
using Polly;
using Serilog;

namespace PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.Memory;

public class MemoryIndexingManagerUnitOfWork : IIndexingManagerUnitOfWork
{
    private readonly Queue<IRequest>                _commands        = new();
    private readonly ILogger                        _logger          = Log.ForContext<MemoryIndexingManagerUnitOfWork>();
    private          bool                           _active          = false;
    private          bool                           _disposed        = false;
    private          bool                           _locked          = false;
    /// <summary>
    /// One slot, static: a second Begin on any instance waits until the current holder is disposed.
    /// </summary>
    private static readonly SemaphoreSlim           Lock             = new(1);
    private readonly IMediator                      _mediator;
    private readonly MemoryPreProcessingItemManagerRepository _preProcessingRepository;
    private readonly MemoryProcessItemManagerRepository       _processingRepository;
    private readonly MemoryCreateItemManagerRepository        _createItemRepository;
    private readonly MemoryProcessV2ManagerRepository _processingV2Repository;

    public IPreProcessingItemManagerRepository PreProcessing => _preProcessingRepository;
    public IProcessItemManagerRepository       Processing       => _processingRepository;
    public ICreateItemManagerRepository        CreateItem       => _createItemRepository;
    public IProcessItemV2ManagerRepository     ProcessingV2     => _processingV2Repository;

    public MemoryIndexingManagerUnitOfWork(IMediator mediator)
    {
        _mediator = mediator;
        _processingV2Repository = new MemoryProcessV2ManagerRepository(queueCommand);
        _preProcessingRepository = new MemoryPreProcessingItemManagerRepository(queueCommand);
        _processingRepository = new MemoryProcessItemManagerRepository(queueCommand);
        _createItemRepository = new MemoryCreateItemManagerRepository(queueCommand);
    }
    
    /// <summary>
    /// _lastEvent is the committed position shared by all instances; _cachedLastHandled is this
    /// instance's uncommitted value, which GetLastHandled prefers so a batch sees its own progress.
    /// </summary>
    private static Guid? _lastEvent = null;
    private Guid? _cachedLastHandled = null;
    public Task<Guid?> GetLastHandled()
    {
        return Task.FromResult(_cachedLastHandled ?? _lastEvent);
    }

    public void SetLastHandled(Guid eventId) => _cachedLastHandled = eventId;

    private void queueCommand(IRequest command)
    {
        _commands.Enqueue(command);
    }

    public async Task Begin()
    {
        // After 30 seconds without the lock, the unit of work fails to begin.
        _locked = await Lock.WaitAsync(TimeSpan.FromSeconds(30));
        if (!_locked) throw new TimeoutException("Timed out waiting for the process manager lock");
        _active = true;
    }

    public async Task Commit(bool publishCommands = true)
    {
        if (!_active)
        {
            throw new InvalidOperationException("Unit of work is not currently active");
        }

        // A unit of work that handled no events (the restart job's) keeps the position it read.
        _lastEvent = _cachedLastHandled ?? _lastEvent;
        
        // With false, the queue is left as it is and no command is sent.
        if (publishCommands)
        {
            await runCommands();
        }

        _active = false;
    }

    /// <summary>
    /// Only clears the active flag; queued commands, the cached event id and the lock stay until
    /// Dispose.
    /// </summary>
    public Task Rollback()
    {
        _active = false;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Drains the queue first in, first out. Each command gets up to four attempts: three retries,
    /// 100 ms apart, on EventConcurrencyException only. Any failure that remains is logged and the
    /// loop moves on, so one bad command does not stop the rest.
    /// </summary>
    private async Task runCommands(CancellationToken cancellationToken = default)
    {
        while (true)
        {
            if (_commands.Count == 0)
            {
                break;
            }
            
            var command = _commands.Dequeue();
            try
            {
                await Policy.Handle<EventConcurrencyException>()
                            .WaitAndRetryAsync(3, i => TimeSpan.FromMilliseconds(100), (exception, span) =>
                            {
                                _logger.Warning(exception, "Failed to execute command. Waiting {delay} to retry", span);
                            })
                            .ExecuteAsync(async () =>
                            {
                                await _mediator.Send(command, cancellationToken);
                            });

            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to dispatch command for process manager. Continuing");
            }
            // Written after failures too, so it marks that the command was handled, not that it
            // succeeded.
            _logger.Debug("Executed command {commandType}", command.GetType());
        }
    }

    /// <summary>
    /// Releases the shared lock only once per instance, and only when Begin took it, so Dispose
    /// cannot free a slot this instance does not hold.
    /// </summary>
    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }
        
        _active = false;
        _disposed = true;
        if (_locked) Lock.Release();
    }
}
