namespace PriraTor.WebApps.Indexing.Domain.Processor;

/// <summary>
/// No converter is applied, so by default these values go into JSON as their numbers. Reordering or
/// inserting members changes what stored events mean.
/// </summary>
public enum StageStatus
{
    Pending,
    Queued,
    Running,
    Completed,
    Skipped,
    Failed,
    // Other names that callers use for the same outcomes: stage executors report Success, Error or
    // Fault, the read model's stage DTO starts Finished, its projectors write Successful. Same
    // numbers, so FinishStage and stored events read them as Completed and Failed.
    Success = Completed,
    Finished = Completed,
    Successful = Completed,
    Error = Failed,
    Fault = Failed,
    // The SQL Server read-model projector's (056) name for a started stage.
    Processing = Running,
    // The indexing processing view's (090) names for a stage waiting to start and one queued to run, and a
    // stage that was cancelled (a state of its own, as in ProcessorV2.StageStatus).
    Waiting = Pending,
    Enqueued = Queued,
    Cancelled = 6,
}
public class ProcessorStageResult
{
    /// <summary>
    /// Starts as Pending so that a result built without a state never reads as Queued (value 0 is
    /// Pending here).
    /// </summary>
    public StageStatus State { get; set; } = StageStatus.Pending;

    public Guid Id { get; set; }
}
