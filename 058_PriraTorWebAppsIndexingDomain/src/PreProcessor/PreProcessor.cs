/*
 * Drives an item through a chain of pre-processing stages as an event-sourced aggregate: public
 * commands check the current status and then Apply events, and only the registered handlers change
 * state. A run goes Create, then Start (queue the first stage or succeed at once), then StartStage
 * for the queued stage with a job id (status Waiting), then FinishStage with the job result, which
 * queues the next stage, completes, splits, fails or cancels. CurrentStage names the stage
 * expected next and is kept on failure, so Retry can re-queue it; Skip and Cancel end a stopped
 * run.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Indexing.Domain.PreProcessor.Events;

namespace PriraTor.WebApps.Indexing.Domain.PreProcessor;

public class PreProcessor : AggregateRoot<IDomainEvent>
{
    /// <summary>
    /// Stages keyed by id; StageAdded uses Dictionary.Add, so an id can be added only once, and
    /// callers check ContainsKey before applying it.
    /// </summary>
    readonly Dictionary<Guid, Stage> _stages;

    public PreProcessor()
    {
        Id = Guid.Empty;
        _stages = [];
        Version = 0;
        EventVersion = 0;
        ItemId = Guid.Empty;

        RegisterEvents();
    }

    void RegisterEvents()
    {
        Handle<Events.Created>(onCreated);
        Handle<Events.Started>(onStarted);
        Handle<Events.StageAdded>(onStageAdded);
        Handle<Events.StageQueued>(onStageQueued);
        Handle<Events.StageStarted>(onStageStarted);
        Handle<Events.StageSucceeded>(onStageSucceeded);
        Handle<Events.StageSkipped>(onStageSkipped);
        Handle<Events.StageFailed>(onStageFailed);
        Handle<Events.StageSplit>(onSplit);
        Handle<Events.Cancelled>(onCancelled);
        Handle<Events.Succeeded>(onFinished);
        Handle<Events.Failed>(onFailed);
        Handle<Events.Skipped>(onSkipped);
    }

    void onSkipped(Events.Skipped obj)
    {
        Status = PreProcessorStatus.Skipped;
    }

    void onCancelled(Events.Cancelled obj)
    {
        Status = PreProcessorStatus.Cancelled;
    }

    void onStageFailed(Events.StageFailed obj)
    {
        // The indexer throws KeyNotFoundException for an unknown stage id; FinishStage has already
        // confirmed that the stage exists.
        var stage = _stages[obj.StageId];

        stage.Status = StageStatus.Failed;

        var job = stage.Jobs.Find(job => job.Id == obj.JobId)!;

        job.Status = JobStatus.Failed;
    }

    void onFailed(Events.Failed obj)
    {
        Status = PreProcessorStatus.Failed;
    }

    void onSplit(Events.StageSplit obj)
    {
        // A split ends this processor as Completed while the stage waits on jobs, and CurrentStage
        // moves to the event's next stage id.
        Status = PreProcessorStatus.Completed;

        var stage = _stages[obj.StageId];

        stage.Status = StageStatus.AwaitingJobs;

        CurrentStage = obj.NextStageId;
    }

    void onStageAdded(Events.StageAdded obj) => _stages.Add(obj.StageId, new Stage(obj.StageId) { Status = StageStatus.Queued });

    void onStageQueued(Events.StageQueued obj)
    {
        CurrentStage = obj.StageId;
        Status = PreProcessorStatus.Running;
    }

    void onStageSucceeded(Events.StageSucceeded stageSucceeded)
    {
        _stages[stageSucceeded.StageId].Status = StageStatus.Succeeded;
    }

    void onStageSkipped(Events.StageSkipped stageSkipped)
    {
        _stages[stageSkipped.StageId].Status = StageStatus.Skipped;
    }

    void onFinished(Events.Succeeded succeeded)
    {
        Status = PreProcessorStatus.Completed;
    }

    void onStageStarted(Events.StageStarted stageStarted)
    {
        var stage = _stages[stageStarted.StageId];

        stage.Jobs.Add(new Job(stageStarted.JobId) { Status = JobStatus.Queued });
        stage.Status = StageStatus.Running;

        // Waiting is the state FinishStage demands, so only a started stage can be finished.
        Status = PreProcessorStatus.Waiting;
    }

    void onCreated(Events.Created created)
    {
        Id = created.PreProcessorId;
        ItemId = created.ItemId;
        QueueId = created.QueueId;
        Status = PreProcessorStatus.Created;
    }

    void onStarted(Events.Started started) => Status = PreProcessorStatus.Running;

    /// <summary>
    /// Chains to this() so the handlers are registered before the Created event is applied; the new
    /// aggregate gets a fresh random id.
    /// </summary>
    PreProcessor(Guid itemId, Guid? parentJobId, Guid? queueId)
        : this()
    {
        Apply(new Events.Created(Guid.NewGuid(), itemId, parentJobId, queueId));
    }

    public Guid ItemId { get; private set; }
    public Guid? QueueId { get; private set; }

    public static PreProcessor Create(Guid itemId, Guid? parentJobId = null, Guid? queueId = null)
        => new(itemId, parentJobId, queueId);

    public void Start(Guid? startStage)
    {
        // Start works once: after the Started event the status is Running or Completed, so a
        // second call throws.
        if (Status != PreProcessorStatus.Created)
            throw new InvalidOperationException();

        Apply(new Events.Started());

        if (!startStage.HasValue)
            Apply(new Events.Succeeded());
        else
        {
            Apply(new Events.StageAdded(startStage.Value));
            Apply(new Events.StageQueued(startStage.Value));
        }
    }

    public void StartStage(Guid stageId, Guid jobId)
    {
        // Example: a processor started without a start stage is Completed, so this throws; one
        // that was created but never started is Created and is allowed.
        if (!new[] { PreProcessorStatus.Created, PreProcessorStatus.Running }.Contains(Status))
            throw new InvalidOperationException("Stage cannot be started, as processor is not in a state that can be started");

        // With nothing queued, for instance straight after Create, the given stage is queued,
        // which also sets status Running and CurrentStage, so the next check passes.
        if (!CurrentStage.HasValue)
            queueNextStage(stageId);
        
        // After Retry, CurrentStage is the failed stage and the status is Running, so restarting
        // that stage passes here and StageStarted adds a second job to the same stage.
        if (Status == PreProcessorStatus.Running && CurrentStage != stageId)
            throw new InvalidOperationException("Stage starting is not expected to run next");

        if (!_stages.ContainsKey(stageId))
            Apply(new Events.StageAdded(stageId));

        Apply(new Events.StageStarted(stageId, jobId));
    }

    void queueNextStage(Guid stageId)
    {
        if (!_stages.ContainsKey(stageId))
            Apply(new Events.StageAdded(stageId));

        Apply(new Events.StageQueued(stageId));
    }

    public Guid? CurrentStage { get; private set; }

    /// <summary>
    /// Preconditions in order: processor Waiting, result for CurrentStage, stage known and Running.
    /// Failed, cancelled and split results return early; successful and skipped results fall
    /// through to queue result.NextStage or, if there is none, apply Succeeded with the indexed
    /// flag, the action id and the route queue id.
    /// </summary>
    public void FinishStage(PreProcessorJobResult result)
    {
        if (Status  != PreProcessorStatus.Waiting)
            throw new InvalidOperationException("Processor not in a running stage");
        
        if (result.StageId != CurrentStage)
            throw new InvalidOperationException("Stage is not the current running stage");

        if (!_stages.TryGetValue(result.StageId, out var stage))
            throw new InvalidOperationException("Stage does not exist");

        if (stage.Status != StageStatus.Running)
            throw new InvalidOperationException("Stage is not running");

        switch (result.Status)
        {
            case JobResultStatus.Successful:
                // A split takes priority over NextStage: the stage is marked AwaitingJobs and this
                // processor queues no further stage.
                if (result.Split)
                {
                    splitStage(result);
                    return;
                }
                succeedStage(result);
                break;

            case JobResultStatus.Failed:
                failStage(result);
                return;

            case JobResultStatus.Skipped:
                skipStage(result);
                break;
            case JobResultStatus.Cancelled:
                cancelStage(result);
                return;
            default:
                throw new ArgumentOutOfRangeException();
        }

        if (result.NextStage.HasValue)
            queueNextStage(result.NextStage.Value);
        else
            Apply(new Events.Succeeded(result.Indexed, result.ActionId, result.RouteQueueId));
    }

    void splitStage(PreProcessorJobResult result)
    {
        if (result.Status != JobResultStatus.Successful)
            throw new InvalidOperationException("Fork must associate with a successful result");

        Apply(new Events.StageSplit(result.JobId, result.StageId, result.NextStage));
    }

    void succeedStage(PreProcessorJobResult result)
    {
        Apply(new Events.StageSucceeded(result.StageId, result.JobId, result.NextStage));
    }

    void cancelStage(PreProcessorJobResult result)
    {
        Apply(new Events.StageCancelled(result.StageId, result.JobId));
        Apply(new Events.Cancelled());
    }

    void skipStage(PreProcessorJobResult result)
    {
        Apply(new Events.StageSkipped(result.StageId, result.JobId));
    }

    void failStage(PreProcessorJobResult result)
    {
        // StageFailed marks both the stage and the job with result.JobId as failed, then Failed
        // stops the processor while leaving CurrentStage in place so Retry can re-queue it.
        Apply(new Events.StageFailed(result.StageId, result.JobId));
        Apply(new Events.Failed());
    }

    public void Retry()
    {
        // Example: stage S fails, and Retry applies Started (Running) and StageQueued(S); the
        // stage record itself stays Failed until StartStage sets it Running again.
        if (Status != PreProcessorStatus.Failed && Status != PreProcessorStatus.Cancelled)
            throw new InvalidOperationException("PreProcessor is not in a retryable state");

        if (!CurrentStage.HasValue)
            throw new InvalidOperationException("PreProcessor cannot retry if no stage is current");

        Apply(new Events.Started());
        Apply(new Events.StageQueued(CurrentStage.Value));
    }

    public void Cancel()
    {
        // There is no status check, so a processor in any state, including Completed, becomes
        // Cancelled, after which Retry or Skip can follow.
        Apply(new Events.Cancelled());
    }
    public PreProcessorStatus Status { get; private set; }
    public Guid Parent { get; private set; }

    public IEnumerable<Stage> Stages => _stages.Values;

    /// <summary>
    /// Returns null rather than throwing for an unknown id.
    /// </summary>
    public Stage? GetStage(Guid id)
    {
        return !_stages.TryGetValue(id, out var stage) ? null : stage;
    }

    public void Skip()
    {
        // Skipped can be reached only after a run has stopped through failure or cancellation.
        if (Status != PreProcessorStatus.Cancelled && Status != PreProcessorStatus.Failed)
            throw new InvalidOperationException("Can only skip a cancelled, or failed processor");

        Apply(new Events.Skipped());
    }
}
