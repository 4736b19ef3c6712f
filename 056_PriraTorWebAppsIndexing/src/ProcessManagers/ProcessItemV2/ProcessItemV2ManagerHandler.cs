/*
 * Routes processing events to a persisted process manager: each event type is paired with a static
 * handler that gets the manager, lets it apply the event, and stores it again. A Started event
 * creates a fresh manager. Enqueued and Indexed look it up by item and are dropped when none
 * exists. Every other event finds it by the event's aggregate id. The pairings are built once, in
 * the static constructor.
 */
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2;

/// <summary>
/// Instances only pass storage and logger to the base class; all per-event logic lives in the
/// static handlers below.
/// </summary>
public class ProcessItemV2ManagerHandler :
    ProcessManagerBase<IProcessItemV2ManagerRepository, ProcessItemV2Manager,
        ProcessItemV2ManagerMomento>
{
    public ProcessItemV2ManagerHandler(
        IProcessItemV2ManagerRepository storage,
        ILogger<ProcessItemV2ManagerHandler> logger)
        : base(storage, logger)
    {
    }

    private static async Task handle(IProcessItemV2ManagerRepository repository, StageQueued e)
    {
        // For stage and outcome events the aggregate id is the manager's own id, so it is fetched
        // directly with Find.
        var manager = await repository.Find(e.AggregateId);
        // The event is applied before Save, so the stored state includes it.
        manager.Handle(e);
        await repository.Save(manager);
    }

    private static async Task handle(IProcessItemV2ManagerRepository repository, Enqueued e)
    {
        // not all processors have a related process item manager
        var manager = await repository.FindForItem(e.AggregateId);
        // With no manager for this item, the method returns without applying or saving anything.
        if (manager is null)
            return;
        
        manager.Handle(e);
        await repository.Save(manager);
    }
    
    private static async Task handle(IProcessItemV2ManagerRepository repository, Indexed e)
    {
        // not all processors have a related process item manager
        var manager = await repository.FindForItem(e.AggregateId);
        if (manager is null)
            return;
        
        manager.Handle(e);
        await repository.Save(manager);
    }

    private static async Task handle(IProcessItemV2ManagerRepository repository, StageCancelled e)
    {
        var manager = await repository.Find(e.AggregateId);
        manager.Handle(e);
        await repository.Save(manager);
    }

    private static async Task handle(IProcessItemV2ManagerRepository repository, StageSkipped e)
    {
        var manager = await repository.Find(e.AggregateId);
        manager.Handle(e);
        await repository.Save(manager);
    }

    private static async Task handle(IProcessItemV2ManagerRepository repository, StageFailed e)
    {
        var manager = await repository.Find(e.AggregateId);
        manager.Handle(e);
        await repository.Save(manager);
    }

    private static async Task handle(IProcessItemV2ManagerRepository repository, Failed e)
    {
        var manager = await repository.Find(e.AggregateId);
        manager.Handle(e);
        await repository.Save(manager);
    }
    
    private static async Task handle(IProcessItemV2ManagerRepository repository, Successful e)
    {
        var manager = await repository.Find(e.AggregateId);
        manager.Handle(e);
        await repository.Save(manager);
    }

    private static async Task handle(IProcessItemV2ManagerRepository repository, StageStarted e)
    {
        var manager = await repository.Find(e.AggregateId);
        manager.Handle(e);
        await repository.Save(manager);
    }

    private static async Task handle(IProcessItemV2ManagerRepository repository, StageSuccessful e)
    {
        var manager = await repository.Find(e.AggregateId);
        manager.Handle(e);
        await repository.Save(manager);
    }

    private static async Task handle(IProcessItemV2ManagerRepository repository, StageRetried e)
    {
        var manager = await repository.Find(e.AggregateId);
        manager.Handle(e);
        await repository.Save(manager);
    }
    

    private static async Task handle(IProcessItemV2ManagerRepository repository, Started e)
    {
        // No manager exists yet for a Started event, so one is built here and stored with Create
        // rather than Save, after it has applied the event.
        var manager = new ProcessItemV2Manager();
        manager.Handle(e);
        await repository.Create(manager);
    }

    static ProcessItemV2ManagerHandler()
    {
        // A static constructor runs once per type, so the pairings are built a single time and
        // shared by all instances.
        buildHandlers();
    }

    private static void buildHandlers()
    {
        // Each generic argument selects the handle overload whose event parameter matches it. A
        // new event type needs both an overload and a line here.
        register<Started>(handle);
        register<StageQueued>(handle);
        register<StageStarted>(handle);
        register<StageSuccessful>(handle);
        register<StageFailed>(handle);
        register<StageSkipped>(handle);
        register<StageCancelled>(handle);
        register<StageRetried>(handle);
        register<Successful>(handle);
        register<Failed>(handle);
        register<Enqueued>(handle);
        register<Indexed>(handle);
    }
}
