// Written for the build: routes processor events to the processing process manager, as
// ProcessManagerReplay resolves it beside the pre-processing, V2 and create-item handlers; it was
// not shipped. Kept like PreProcessItemManagerHandler: Created starts a manager, every later event
// finds it by the processor id, hands it the event and saves it.
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Indexing.Domain.ProcessManagers.ProcessItem;
using PriraTor.WebApps.Indexing.Domain.Processor.Events;
using Serilog;

namespace PriraTor.WebApps.Indexing.ProcessManagers.ProcessItem;

public class ProcessItemManagerHandler
{
    private readonly IProcessItemManagerRepository _repository;
    private readonly ILogger _logger = Log.ForContext<ProcessItemManagerHandler>();

    public ProcessItemManagerHandler(IProcessItemManagerRepository repository)
    {
        _repository = repository;
    }

    public async Task Handle(Created created)
    {
        var processManager = ProcessItemManager.Create();
        processManager.Handle(created);
        await _repository.Create(processManager);
    }

    public Task Handle(Started e) => update(e, manager => manager.Handle(e));

    public Task Handle(StageStarted e) => update(e, manager => manager.Handle(e));

    public Task Handle(StageCompleted e) => update(e, manager => manager.Handle(e));

    public Task Handle(StageFailed e) => update(e, manager => manager.Handle(e));

    public Task Handle(Completed e) => update(e, manager => manager.Handle(e));

    public Task Handle(Failed e) => update(e, manager => manager.Handle(e));

    /// <summary>
    /// Dispatches a general domain event to the Handle overload for its exact type; other events
    /// are ignored.
    /// </summary>
    public async Task Handle(IDomainEvent domainEvent)
    {
        var handleMethod = typeof(ProcessItemManagerHandler).GetMethods()
            .FirstOrDefault(m => m.Name == "Handle" &&
                                 m.GetParameters().All(p => p.ParameterType == domainEvent.GetType()));
        if (handleMethod == null)
        {
            return;
        }

        try
        {
            await (Task)handleMethod.Invoke(this, new object[] { domainEvent });
        }
        catch (Exception exception)
        {
            _logger.Error(exception, "Failed to process event {id}", domainEvent.Id);
            throw;
        }
    }

    private async Task update(IDomainEvent e, Action<ProcessItemManager> handle)
    {
        var processManager = await _repository.Find(e.AggregateId);
        if (processManager == null)
        {
            _logger.Warning("Process manager could not find active process for event id {eventId}", e.Id);
            return;
        }

        handle(processManager);
        await _repository.Save(processManager);
    }
}
