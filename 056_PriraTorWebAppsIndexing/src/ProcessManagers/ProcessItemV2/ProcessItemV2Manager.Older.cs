/*
 * Follows one V2 processor run: Handle methods applied to its events set Status, the current
 * stage, its StageStatus, Completed and the failure details, and the static suggester maps that
 * state to the next command, such as starting the processor, queueing or running a stage,
 * unblocking or failing it, consuming quota or requeueing the item. Handlers overwrite fields
 * without checking earlier state, so events must be applied in the order they happened.
 * CreateMomento and SetMomento carry the state between loads.
 */
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2.Commands;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events;
using MediatR;
using System;
using System.Collections.Generic;
using ItemCommands = PriraTor.WebApps.Indexing.Domain.ItemV2.Commands;

namespace PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2;

/// <summary>
/// Chooses the next commands for a V2 processor run from its event-derived state, recomputed on
/// every read.
/// </summary>
public class ProcessItemV2Manager : IManager<ProcessItemV2ManagerMomento>
{
    /// <summary>
    /// Built once in the static constructor and shared by all managers; its conditions only read
    /// the manager's state.
    /// </summary>
    private static readonly ManagerSuggester<ProcessItemV2Manager> Suggester;

    static ProcessItemV2Manager()
    {
        Suggester = new ManagerSuggesterBuilder<ProcessItemV2Manager>()
            .Condition(manager => manager.Status == Status.Created, builder =>
            {
                builder.Command(manager => new StartProcessorCommand(manager.Id));
            })
            .Condition(manager => manager.Status == Status.Started && manager.CurrentStage == default, builder =>
            {
                builder.Command(manager => new QueueNextStageCommand(manager.Id));
            })
            .Condition(manager => manager.Status == Status.Started && manager.StageStatus == WebApps.Indexing.Domain.ProcessorV2.StageStatus.Completed, builder =>
            {
                builder.Command(manager => new QueueNextStageCommand(manager.Id));
            })
            .Condition(manager => manager.Status == Status.Started && manager.StageStatus == WebApps.Indexing.Domain.ProcessorV2.StageStatus.Failed,  builder =>
            {
                builder.Command(manager => new FailProcessorCommand(manager.Id));
            })
            .Condition(manager => manager.Status == Status.Started && manager.StageStatus == WebApps.Indexing.Domain.ProcessorV2.StageStatus.Queued && !manager.Completed,  builder =>
            {
                builder.Command(manager => new RunStageCommand(manager.Id, manager.CurrentStage));
            })
            .Condition(manager => manager.Status == Status.Started && manager.StageStatus == WebApps.Indexing.Domain.ProcessorV2.StageStatus.Pending,  builder =>
            {
                builder.Command(manager => new WebApps.Indexing.Domain.ProcessorV2.Commands.UnblockJobStageCommand(manager.Id));
            })
            .Condition(manager => manager.Completed && manager.Status == Status.Completed,  builder =>
            {
                builder.Command(manager => new ConsumeQuotaCommand(manager.Id));
            })
            .Condition(manager => manager.Completed && 
                                  Equals(manager.Status, Status.Failed) && 
                                  Equals(manager.TriggerName, nameof(Handle) + nameof(RunStage)) &&
                                  Equals(manager.ExceptionType, typeof(StageDisabled).FullName),
                builder =>
                {
                    builder.Command(manager => new ItemCommands.EnqueueCommand(manager.ItemId));
                })
            .Build();
    }

    /// <summary>
    /// Private so managers come only from Create; starting in Created lets the Created event leave
    /// Status alone.
    /// </summary>
    private ProcessItemV2Manager()
    {
        Status = Status.Created;
    }

    /// <summary>
    /// JobId is copied here, but the failure details are not. After a reload, the disabled-stage
    /// requeue condition cannot match.
    /// </summary>
    public ProcessItemV2ManagerMomento CreateMomento()
    {
        return new ProcessItemV2ManagerMomento
        {
            Id = Id,
            ActionId = ActionId,
            Completed = Completed,
            Indexed = Indexed,
            Status = Status,
            ItemId = ItemId,
            CurrentStage = CurrentStage,
            JobId = JobId,
            StageStatus = StageStatus
        };
    }

    /// <summary>
    /// The momento must not be null, because it is dereferenced without a check.
    /// </summary>
    public void SetMomento(ProcessItemV2ManagerMomento? momento)
    {
        Id = momento.Id;
        Status = momento.Status;
        CurrentStage = momento.CurrentStage;
        StageStatus = momento.StageStatus;
        Completed = momento.Completed;
        ItemId = momento.ItemId;
        ActionId = momento.ActionId;
        Indexed = momento.Indexed;
        JobId = momento.JobId;
    }

    public Guid Id { get; private set; }
    /// <summary>
    /// The setter is public, and any change to Status changes what Commands suggests.
    /// </summary>
    public Status Status { get; set; }
    public bool Completed { get; private set; }

    public Guid ActionId { get; private set; }
    public bool Indexed { get; private set; }
    
    public Guid? CurrentStage { get; private set; }

    /// <summary>
    /// Null until a stage event arrives, and then none of the stage branches match.
    /// </summary>
    public StageStatus? StageStatus { get; private set; }

    public string TriggerName { get; private set; }
    public string ExceptionType { get; private set; }
    
    public IEnumerable<IRequest> Commands => Suggester.Suggestions(this);

    public static ProcessItemV2Manager Create()
    {
        return new ProcessItemV2Manager();
    }

    /// <summary>
    /// Only the ids are taken; Status stays as the constructor or SetMomento left it.
    /// </summary>
    public void Handle(Created created)
    {
        Id = created.ProcessorId;
        ItemId = created.ItemId;
        ActionId = created.ActionId;
    }
    
    public void Handle(Started _)
    {
        Status = Status.Started;
    }
    
    public void Handle(StageCompleted _)
    {
        StageStatus = WebApps.Indexing.Domain.ProcessorV2.StageStatus.Completed;
    }
    
    public void Handle(StageFailed _)
    {
        StageStatus = WebApps.Indexing.Domain.ProcessorV2.StageStatus.Failed;
    }
    
    public void Handle(StageBlocked _)
    {
        StageStatus = WebApps.Indexing.Domain.ProcessorV2.StageStatus.Pending;
    }

    /// <summary>
    /// A started stage is Queued, which makes the suggester offer RunStageCommand for this stage
    /// while the run is not completed.
    /// </summary>
    public void Handle(StageStarted e)
    {
        CurrentStage = e.StageId;
        StageStatus = WebApps.Indexing.Domain.ProcessorV2.StageStatus.Queued;
    }

    /// <summary>
    /// Succeeded is the only handler that sets Status to Completed.
    /// </summary>
    public void Handle(Succeeded _)
    {
        Status = Status.Completed;
        Completed = true;
    }

    /// <summary>
    /// The failure details are kept so the suggester can tell a disabled stage apart from other
    /// failures.
    /// </summary>
    public void Handle(Failed failed)
    {
        Status = Status.Failed;
        Completed = true;
        TriggerName = failed.TriggerName;
        ExceptionType = failed.ExceptionType;
    }

    public void Handle(Indexed _)
    {
        Indexed = true;
    }

    /// <summary>
    /// Splitting the item clears Indexed.
    /// </summary>
    public void Handle(SplitItem _)
    {
        Indexed = false;
    }

    /// <summary>
    /// Enqueued ends the run without changing Status, so neither the quota branch nor the failure
    /// branch matches.
    /// </summary>
    public void Handle(Enqueued _)
    {
        Completed = true;
    }

    /// <summary>
    /// None of the handlers set JobId; it changes only through its setter or SetMomento.
    /// </summary>
    public Guid? JobId { get; set; }
}
