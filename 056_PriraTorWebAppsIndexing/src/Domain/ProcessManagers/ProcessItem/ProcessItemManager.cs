/*
 * Drives one processor run for an item by turning processor events into the next command. Handle
 * methods update Status, the current stage and the Completed and Enqueue flags, and Commands
 * passes this state to a static suggester built from condition/command pairs. In a typical run, a
 * new manager suggests StartProcessorCommand. After Started, StageId is still Guid.Empty, so
 * QueueNextStageCommand follows. StageStarted with stage s sets Queued and yields
 * RunStageCommand(Id, s), and StageCompleted brings back QueueNextStageCommand.
 */
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Processor;
using PriraTor.WebApps.Indexing.Domain.Processor;
using PriraTor.WebApps.Indexing.Domain.Processor.Events;
using MediatR;
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Indexing.Domain.ProcessManagers.ProcessItem;

public class ProcessItemManager : IManager<ProcessItemManagerMomento>
{
    private static readonly ManagerSuggester<ProcessItemManager> Suggester;

    static ProcessItemManager()
    {
        Suggester = new ManagerSuggesterBuilder<ProcessItemManager>()
            .Condition(manager => manager.Status == ProcessorStatus.Created, builder =>
            {
                builder.Command(manager => new StartProcessorCommand(manager.Id));
            })
            .Condition(manager => manager.Status == ProcessorStatus.Started && manager.StageId == default, builder =>
            {
                builder.Command(manager => new QueueNextStageCommand(manager.Id));
            })
            .Condition(manager => manager.Status == ProcessorStatus.Started && manager.StageStatus == StageStatus.Completed, builder =>
            {
                builder.Command(manager => new QueueNextStageCommand(manager.Id));
            })
            .Condition(manager => manager.Status == ProcessorStatus.Started && manager.StageStatus == StageStatus.Failed, builder =>
            {
                builder.Command(manager => new FailProcessorCommand(manager.Id));
            })
            .Condition(manager => manager.Status == ProcessorStatus.Started && manager.StageStatus == StageStatus.Queued, builder =>
            {
                builder.Command(manager => new RunStageCommand(manager.Id, manager.StageId));
            })
            .Condition(manager => manager.Status == ProcessorStatus.Failed && manager.Enqueue, builder =>
            {
                // A Failed event sets Completed and copies its own Enqueue flag, so that event
                // decides whether the item is enqueued again. A Completed event instead leads to
                // ConsumeQuotaCommand.
                builder.Command(manager => new EnqueueItemCommand(manager.ItemId));
            })
            .Condition(manager => manager.Completed && manager.Status == ProcessorStatus.Completed, builder =>
            {
                builder.Command(manager => new ConsumeQuotaCommand(manager.Id));
            })
            .Build();
    }
        
    public Guid ItemId { get; set; }

    /// <summary>
    /// Starts at Created with Enqueue true, so a manager from Create suggests StartProcessorCommand
    /// before any event is handled.
    /// </summary>
    private ProcessItemManager()
    {
        Status = ProcessorStatus.Created;
        Enqueue = true;
    }

    /// <summary>
    /// Copies the same seven properties that SetMomento restores; both must change together with
    /// ProcessItemManagerMomento.
    /// </summary>
    public ProcessItemManagerMomento CreateMomento()
    {
        return new ProcessItemManagerMomento
        {
            Id = Id,
            ItemId = ItemId,
            Status = Status,
            StageId = StageId,
            StageStatus = StageStatus,
            Completed = Completed,
            Enqueue = Enqueue
        };
    }

    public void SetMomento(ProcessItemManagerMomento momento)
    {
        Id = momento.Id;
        Status = momento.Status;
        StageId = momento.StageId;
        StageStatus = momento.StageStatus;
        Completed = momento.Completed;
        ItemId = momento.ItemId;
        Enqueue = momento.Enqueue;
    }

    public Guid Id { get; private set; }
    public ProcessorStatus Status { get; set; }
    public bool Completed { get; private set; }
    
    public Guid StageId { get; private set; }

    public StageStatus StageStatus { get; private set; }

    public IEnumerable<IRequest> Commands => Suggester.Suggestions(this);

    public static ProcessItemManager Create()
    {
        return new ProcessItemManager();
    }

    public void Handle(Created created)
    {
        Id = created.ProcessorId;
        ItemId = created.ItemId;
    }
    
    public void Handle(Started _)
    {
        Status = ProcessorStatus.Started;
    }
    
    public void Handle(StageCompleted _)
    {
        StageStatus = StageStatus.Completed;
    }
    
    public void Handle(StageFailed _)
    {
        StageStatus = StageStatus.Failed;
    }

    /// <summary>
    /// Treated as the stage being queued. Queued is answered by the suggester with RunStageCommand
    /// for this StageId.
    /// </summary>
    public void Handle(StageStarted e)
    {
        StageId = e.StageId;
        StageStatus = StageStatus.Queued;
    }

    public void Handle(Completed _)
    {
        Status = ProcessorStatus.Completed;
        Completed = true;
    }

    public void Handle(Failed e)
    {
        Enqueue = e.Enqueue;
        Status = ProcessorStatus.Failed;
        Completed = true;
    }

    public bool Enqueue { get; set; }
}
