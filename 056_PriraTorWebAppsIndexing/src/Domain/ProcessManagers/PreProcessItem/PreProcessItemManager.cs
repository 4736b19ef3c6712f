/*
 * Tracks one preprocessor run for one item and works out which commands should follow it. Handle
 * methods fold preprocessor and item events into a few properties. Commands passes the current
 * state to a static suggester built once from condition/command pairs, so the suggestions depend
 * only on that state. Create followed by SetMomento rebuilds the same state from a stored
 * PreProcessItemManagerMomento. The item's Enqueued or Indexed event sets Completed, which turns
 * off every Succeeded branch.
 */
using PriraTor.WebApps.Common.Application.ProcessManagers;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.PreProcessor.Events;
using MediatR;
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Indexing.Domain.ProcessManagers.PreProcessItem;

public class PreProcessItemManager : IManager<PreProcessItemManagerMomento>
{
    private static readonly ManagerSuggester<PreProcessItemManager> Suggester;

    static PreProcessItemManager()
    {
        // Every Succeeded condition except the first requires StageStatus other than Split, so a
        // split run only gets the split and file-removal commands. For unsplit successes, Indexed,
        // ActionId and RouteQueueId choose the branch. For example, Succeeded with Indexed false,
        // ActionId null and RouteQueueId r matches the fourth condition and yields
        // RouteItemCommand(ItemId, r) followed by EnqueueItemCommand(ItemId).
        Suggester = new ManagerSuggesterBuilder<PreProcessItemManager>()
            .Condition(
                manager => manager.Status == PreProcessorStatus.Succeeded && manager.StageStatus == PreProcessor.StageStatus.Split && !manager.Completed,
                builder =>
                {
                    builder.Command(manager =>
                        new SplitPreProcessorCommand(manager.Id));
                    builder.Command(manager =>
                        new RemoveItemFileCommand(manager.ItemId));
                })
            .Condition(manager => manager.Status == PreProcessorStatus.Succeeded && !manager.Indexed && !manager.Completed && !manager.ActionId.HasValue && !manager.RouteQueueId.HasValue && manager.StageStatus != PreProcessor.StageStatus.Split,
                builder =>
                {
                    builder.Command(manager =>
                        new EnqueueItemCommand(manager.ItemId));
                })
            .Condition(manager => manager.Status == PreProcessorStatus.Succeeded && !manager.Indexed && !manager.Completed && manager.ActionId.HasValue && manager.StageStatus != PreProcessor.StageStatus.Split,
                builder =>
                {
                    builder.Command(manager =>
                        new ProcessFromPreProcessorCommand(manager.ItemId, manager.ActionId.Value));
                })
            .Condition(manager => manager.Status == PreProcessorStatus.Succeeded && !manager.Indexed && !manager.Completed && manager.RouteQueueId.HasValue && manager.StageStatus != PreProcessor.StageStatus.Split,
                builder =>
                {
                    builder.Command(manager =>
                        new RouteItemCommand(manager.ItemId, manager.RouteQueueId.Value));
                    builder.Command(manager =>
                        new EnqueueItemCommand(manager.ItemId));
                })
            .Condition(manager => manager.Status == PreProcessorStatus.Succeeded && manager.Indexed && !manager.Completed && manager.StageStatus != PreProcessor.StageStatus.Split,
                builder =>
                {
                    builder.Command(manager =>
                        new AutoProcessItemCommand(manager.Id));
                })
            .Condition(manager => manager.Status == PreProcessorStatus.Skipped,
                builder =>
                {
                    builder.Command(manager =>
                        new EnqueueItemCommand(manager.ItemId));
                })
            .Condition(manager => manager.StageId != null && manager.StageStatus == PreProcessor.StageStatus.Queued,
                builder =>
                {
                    // Depends only on the stage, not on Status. GetValueOrDefault is reached only
                    // when the condition has already found StageId non-null.
                    builder.Command(manager =>
                        new EnqueueNextStageCommand(manager.Id, manager.StageId.GetValueOrDefault()));
                })
            .Build();
    }

    /// <summary>
    /// Private, so instances come only from Create; Status stays at its enum default and the
    /// nullable fields stay null until events or SetMomento fill them.
    /// </summary>
    private PreProcessItemManager()
    {
    }
    
    public PreProcessorStatus Status { get; private set; }
    public Guid? StageId { get; private set; }
    public StageStatus? StageStatus { get; private set; }
    public Guid ItemId { get; private set; }
    
    public Guid? ActionId { get; private set; }
    public Guid? RouteQueueId { get; private set; }
    
    public bool Indexed { get; private set; }

    public Guid Id { get; private set; }
    public bool Completed { get; private set; }

    /// <summary>
    /// Recomputed on every read, so reading it again after a Handle call can give different
    /// requests.
    /// </summary>
    public IEnumerable<IRequest> Commands => Suggester.Suggestions(this);

    /// <summary>
    /// Copies every state property field for field. A property added to the manager must also be
    /// added here, in SetMomento and in the momento class, or it is lost on reload.
    /// </summary>
    public PreProcessItemManagerMomento CreateMomento()
    {
        return new PreProcessItemManagerMomento
        {
            Id = Id, 
            Status = Status,
            StageId = StageId,
            StageStatus = StageStatus,
            Indexed = Indexed,
            ActionId = ActionId,
            RouteQueueId = RouteQueueId,
            ItemId = ItemId,
            Completed = Completed
        };
    }

    public void SetMomento(PreProcessItemManagerMomento momento)
    {
        Id = momento.Id;
        ItemId = momento.ItemId;
        Completed = momento.Completed;
        Status = momento.Status;
        StageId = momento.StageId;
        StageStatus = momento.StageStatus;
        ActionId = momento.ActionId;
        RouteQueueId = momento.RouteQueueId;
        Indexed = momento.Indexed;
    }

    public static PreProcessItemManager Create()
    {
        return new PreProcessItemManager();
    }

    public void Handle(Indexing.Domain.PreProcessor.Events.Created created)
    {
        Id = created.PreProcessorId;
        ItemId = created.ItemId;
    }
    
    public void Handle(StageQueued stageQueued)
    {
        StageId = stageQueued.StageId;
        StageStatus = PreProcessor.StageStatus.Queued;
    }

    /// <summary>
    /// ActionId and RouteQueueId are overwritten, including with null, so only the latest Succeeded
    /// event decides the follow-up branch.
    /// </summary>
    public void Handle(Succeeded succeeded)
    {
        Status = PreProcessorStatus.Succeeded;
        Indexed = succeeded.Indexed;
        ActionId = succeeded.ActionId;
        RouteQueueId = succeeded.RouteQueueId;
    }

    public void Handle(Enqueued _)
    {
        Completed = true;
    }
        
    public void Handle(Indexed _)
    {
        Completed = true;
    }

    /// <summary>
    /// Sets Succeeded as well as Split because the split suggestion requires both.
    /// </summary>
    public void Handle(StageSplit _)
    {
        Status = PreProcessorStatus.Succeeded;
        StageStatus = PreProcessor.StageStatus.Split;
    }

    public void Handle(Failed _)
    {
        Status = PreProcessorStatus.Failed;
    }

    public void Handle(Cancelled _)
    {
        Status = PreProcessorStatus.Cancelled;
    }
        
    public void Handle(Skipped _)
    {
        Status = PreProcessorStatus.Skipped;
    }
}
