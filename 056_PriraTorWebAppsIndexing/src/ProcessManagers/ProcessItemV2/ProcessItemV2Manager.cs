using PriraTor.WebApps.Common;
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Indexing.Domain.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2.Events;
using JetBrains.Annotations;
using MediatR;
using ProcessorV2 = PriraTor.WebApps.Indexing.Domain.ProcessorV2;

namespace PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2;

/// <summary>
/// Process manager that folds processor and item events into saved state; Commands re-derives the
/// next steps from that state each time it is read.
/// </summary>
public class ProcessItemV2Manager : IManager<ProcessItemV2ManagerMomento>
{
    public ProcessItemV2ManagerMomento CreateMomento()
    {
        return new ProcessItemV2ManagerMomento
        {
            Id = Id,
            Completed = Completed,
            Indexed = Indexed,
            Status = Status,
            ActionId = ActionId,
            CurrentStage = CurrentStage,
            ItemId = ItemId,
            JobId = JobId,
            NextStage = NextStage,
            StageStatus = StageStatus
        };
    }

    /// <summary>
    /// Restores every field CreateMomento saves; StageName is not in the momento, so it does not
    /// survive a save and reload.
    /// </summary>
    public void SetMomento(ProcessItemV2ManagerMomento momento)
    {
        Id = momento.Id;
        Completed = momento.Completed;
        Indexed = momento.Indexed;
        Status = momento.Status;
        ActionId = momento.ActionId;
        CurrentStage = momento.CurrentStage;
        ItemId = momento.ItemId;
        JobId = momento.JobId;
        NextStage = momento.NextStage;
        StageStatus = momento.StageStatus;
    }

    public Guid Id { get; private set; }
    public bool Completed { get; private set; }

    /// <summary>
    /// Each matching condition adds its command, so one state can yield several commands; a manager
    /// with no matching condition yields none.
    /// </summary>
    public IEnumerable<IRequest> Commands => Suggester.Suggestions(this);

    public Guid ItemId { get; set; }
    public Guid ActionId { get; set; }

    public static ProcessItemV2Manager Create()
    {
        return new ProcessItemV2Manager();
    }

    public Status Status { get; private set; }

    #region Suggester

    /// <summary>
    /// Built once per type and shared by all instances, so conditions must read only the manager
    /// passed in.
    /// </summary>
    private static ManagerSuggester<ProcessItemV2Manager> Suggester = buildSuggester();

    private static ManagerSuggester<ProcessItemV2Manager> buildSuggester()
    {
        // Conditions are listed in the order the files' comments describe; only Status Queued
        // cases drive stages, while Failed and Successful cases only act while Completed is false.
        return new ManagerSuggesterBuilder<ProcessItemV2Manager>()
            // if the processor is queued and has no current stage, suggest to schedule the first stage
            .Condition(
                manager => manager.Status == Status.Queued && manager.CurrentStage is null,
                builder => builder
                    .Command(manager =>
                        new QueueFirstProcessorV2StageCommand(manager.Id, manager.ActionId)))
            // if the processor is queued and the last stage was queued; suggest to notify the scheduler of work
            .Condition(
                manager => manager.Status == Status.Queued &&
                           manager.StageStatus == ProcessorV2.StageStatus.Queued,
                builder => builder
                    .Command(manager =>
                        new NotifySchedulerOfWorkCommand(manager.Id, manager.ActionId, manager.CurrentStage.GetValueOrDefault())))
            // if the processor is queued and the last stage had succeeded and there is another stage:
            // suggest to queue the next stage
            .Condition(
                manager => manager.Status == Status.Queued &&
                           manager.StageStatus == ProcessorV2.StageStatus.Successful &&
                           manager.NextStage is not null,
                builder => builder
                    .Command(manager =>
                        new QueueNextProcessorV2StageCommand(manager.Id, manager.NextStage.GetValueOrDefault(), manager.ActionId)))
            // if the processor is queued and the last stage had been skipped and there is another stage:
            // suggest to queue the next stage
            .Condition(
                manager => manager.Status == Status.Queued &&
                           manager.StageStatus == ProcessorV2.StageStatus.Skipped &&
                           manager.NextStage is not null,
                builder => builder
                    .Command(manager =>
                        new QueueNextProcessorV2StageCommand(manager.Id, manager.NextStage.GetValueOrDefault(), manager.ActionId)))
            // if the processor is queued and the last stage had succeeded or been skipped and there are no more stages: suggest to complete the processor
            .Condition(
                manager => manager.Status == Status.Queued &&
                           (manager.StageStatus == ProcessorV2.StageStatus.Successful ||
                            manager.StageStatus == ProcessorV2.StageStatus.Skipped) &&
                           manager.NextStage is null,
                builder => builder
                    .Command(manager =>
                        new CompleteProcessorV2Command(manager.Id, manager.Indexed)))
            // if the processor has failed and the item is not completed: enqueue the item
            .Condition(
                manager => manager is { Completed: false, Status: Status.Failed },
                builder => builder
                    .Command(manager =>
                        new EnqueueItemCommand(manager.ItemId)))
            // if the item is successful and indexed: index the item
            .Condition(
                manager => manager is { Completed: false, Status: Status.Successful, Indexed: true },
                builder => builder
                    .Command(manager =>
                        new IndexProcessedItemCommand(manager.ActionId, manager.ItemId)))
            // if the item is successful and not indexed: enqueue the item for processing
            .Condition(
                manager => manager is { Completed: false, Status: Status.Successful, Indexed: false },
                builder => builder
                    .Command(manager =>
                        new EnqueueProcessedItemCommand(manager.ActionId, manager.ItemId)))
            // if the processor is queued and the last stage failed: suggest to fail the processor
            .Condition(
                manager => manager.Status == Status.Queued && manager.StageStatus == ProcessorV2.StageStatus.Failed,
                builder => builder
                    .Command(manager =>
                        new AutomaticallyFailProcessorCommand(manager.Id, manager.ActionId)))
            .Build();
    }

    #endregion

    public bool Indexed { get; private set; }
    public Guid? CurrentStage { get; private set; }
    public ProcessorV2.StageStatus? StageStatus { get; private set; }
    public Guid? NextStage { get; private set; }
    public Guid? JobId { get; private set; }
    [CanBeNull] public string StageName { get; set; }

    #region Handlers

    public void Handle(Started started)
    {
        Id = started.ProcessorId;
        ItemId = started.ItemId;
        ActionId = started.ActionId;
    }

    /// <summary>
    /// Clearing NextStage prevents the old next stage from being queued again once the new stage is
    /// recorded.
    /// </summary>
    public void Handle(StageQueued queued)
    {
        CurrentStage = queued.StageId;
        NextStage = null;
        StageStatus = ProcessorV2.StageStatus.Queued;
    }

    public void Handle(StageStarted started)
    {
        JobId = started.JobId;
        StageStatus = ProcessorV2.StageStatus.Started;
    }

    /// <summary>
    /// Indexed is taken from the stage here and overwritten again by the processor Successful
    /// event.
    /// </summary>
    public void Handle(StageSuccessful successful)
    {
        StageStatus = ProcessorV2.StageStatus.Successful;
        NextStage = successful.NextStage;
        Indexed = successful.Indexed;
    }

    /// <summary>
    /// A retry puts the stage back to Queued, so the scheduler is notified again for the same
    /// stage.
    /// </summary>
    public void Handle(StageRetried retried)
    {
        CurrentStage = retried.StageId;
        StageStatus = ProcessorV2.StageStatus.Queued;
    }

    public void Handle(Enqueued a)
    {
        Completed = true;
    }

    public void Handle(Indexed a)
    {
        Completed = true;
    }
    
    public void Handle(Successful successful)
    {
        Status = Status.Successful;
        Indexed = successful.Indexed;
    }

    /// <summary>
    /// Cancelled matches no suggester condition, so a cancelled stage leads to no further command
    /// from this manager.
    /// </summary>
    public void Handle(StageCancelled stageCancelled)
    {
        StageStatus = ProcessorV2.StageStatus.Cancelled;
    }

    public void Handle(StageSkipped stageSkipped)
    {
        StageStatus = ProcessorV2.StageStatus.Skipped;
        NextStage = stageSkipped.NextStage;
    }

    public void Handle(StageFailed stageFailed)
    {
        StageStatus = ProcessorV2.StageStatus.Failed;
    }

    public void Handle(Failed failed)
    {
        Status = Status.Failed;
    }

    #endregion
}
