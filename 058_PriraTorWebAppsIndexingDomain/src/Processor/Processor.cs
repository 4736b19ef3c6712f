/*
 * Records a single processing run of an item as an event-sourced aggregate holding an ordered list
 * of stages, in which only the last stage is active. StartStage appends a stage, FinishStage
 * records its result on that last stage, and FinishProcessing or Failed closes the run; every
 * change goes through Apply and the handlers registered in the constructor.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Indexing.Domain.Processor.Events;
using Serilog;

namespace PriraTor.WebApps.Indexing.Domain.Processor;

public partial class Processor : AggregateRoot<IDomainEvent>
{
    readonly List<ProcessorStage> _stages;

    public Processor()
    {
        Id = Guid.Empty;
        _stages = [];
        Version = 0;
        EventVersion = 0;
        ItemId = Guid.Empty;
        StepId = Guid.Empty;
        registerEvents();
    }

    void registerEvents()
    {
        Handle<Events.Created>(onProcessorCreated);
        Handle<Events.Started>(onProcessorStarted);
        Handle<Events.StageStarted>(onStageStarted);
        Handle<Events.StageCompleted>(onStageCompleted);
        Handle<Events.StageFailed>(onStageFailed);
        Handle<Events.Completed>(onProcessorCompleted);
        Handle<Events.Failed>(onProcessorFailed);
    }

    void onProcessorFailed(Events.Failed e)
    {
        Status = ProcessorStatus.Failed;
    }

    void onProcessorCompleted(Events.Completed obj)
    {
        Status = ProcessorStatus.Completed;
    }

    void onStageFailed(Events.StageFailed obj)
    {
        // The handlers act on the last stage rather than looking it up by id; FinishStage has
        // already checked that the result belongs to that stage.
        var stage = _stages.Last();

        stage.Status = StageStatus.Failed;
    }

    void onStageCompleted(Events.StageCompleted obj)
    {
        var stage = _stages.Last();
        
        stage.Status   = StageStatus.Completed;
        stage.Result = obj.Result;
    }

    void onStageStarted(Events.StageStarted obj) => _stages.Add(new ProcessorStage(obj.StageId));

    void onProcessorStarted(Events.Started domainEvent) => Status = ProcessorStatus.Running;

    void onProcessorCreated(Events.Created domainEvent)
    {
        Id = domainEvent.ProcessorId;
        Payload = domainEvent.Payload;
        ItemId = domainEvent.ItemId;
        Status = ProcessorStatus.Pending;
    }

    public IEnumerable<ProcessorStage> Stages => _stages;

    public ProcessorStatus Status { get; set; }

    public Guid StepId { get; set; }
    public Guid ItemId { get; private set; }

    public ProcessPayload Payload { get; set; }

    Processor(Guid itemId, ProcessPayload payload)
        : this()
    {
        Apply(new Events.Created(Guid.NewGuid(), itemId,payload));
    }
    
    public static Processor Create(Guid itemId, ProcessPayload payload)
        => new Processor(itemId, payload);

    public void StartProcessing()
    {
        Apply(new Events.Started());
    }

    public void StartStage(Guid stageId)
    {
        // Example: with stages A (Completed) and B (Failed), B blocks any new stage; with no
        // stages yet the pattern does not match and the first stage starts. Processor status is
        // not checked here.
        if (Stages.LastOrDefault() is {Status: not StageStatus.Completed})
            throw new InvalidOperationException();
        
        Apply(new Events.StageStarted(stageId));
    }

    public void FinishStage(ProcessorStageResult result)
    {
        // A Pending processor passes, so results can be recorded before StartProcessing.
        if (Status is ProcessorStatus.Completed or ProcessorStatus.Failed)
            throw new InvalidOperationException("Current processor is not in a running state");
            
        var currentStage = Stages.LastOrDefault();
        
        if (currentStage is null)
            throw new InvalidOperationException("No stages currently active");
        
        if (currentStage.Id != result.Id)
            throw new InvalidOperationException("Current stage does not match the result stage");

        if (currentStage.Status is StageStatus.Completed or StageStatus.Failed)
            throw new InvalidOperationException("Current stage is already finished");

        switch (result.State)
        {
            // Skipped results are stored as Completed stages, and the skipped state is kept only
            // inside stage.Result.
            case StageStatus.Completed:
            case StageStatus.Skipped:
                Apply(new Events.StageCompleted(result));
                break;
            case StageStatus.Failed:
                Apply(new Events.StageFailed(result));
                break;
            
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
    
    public void FinishProcessing()
    {
        // A run with no stages can always finish; otherwise the last stage must be Completed, so a
        // Failed or still Running last stage throws.
        if (Stages.Any() && !canFinish())
            throw new InvalidOperationException();
        
        Apply(new Events.Completed());
    }

    // Finishing needs the last stage completed (skipped stages are recorded as completed).
    bool canFinish() => Stages.Last().Status == StageStatus.Completed;

    public void Failed(bool enqueue = true)
    {
        // Failed may be repeated on an already failed run, while a Completed run throws. The
        // enqueue flag travels on the event, and onProcessorFailed only sets Status.
        if (Status is ProcessorStatus.Pending or ProcessorStatus.Running or ProcessorStatus.Failed)
            Apply(new Events.Failed {Enqueue = enqueue});
        else
            throw new InvalidOperationException();
    }
}
