namespace PriraTor.WebApps.Indexing.Domain.ProcessorV2;

/// <summary>
/// V2 stage status. It is a different type from Processor.StageStatus and PreProcessor.StageStatus,
/// and numeric values do not line up across them.
/// </summary>
public enum StageStatus
{
    Queued,
    Running,
    Successful,
    Cancelled,
    Skipped,
    Failed,
    // The V2 process manager records a started stage as Started.
    Started = Running,
    // ProcessorStageV2 (058) records a failed stage as Faulted.
    Faulted = Failed,
    // The indexing API retries a stage in Error or FatalError and fails a processor whose last stage is Faulted or
    // FailedToComplete; Error is its name for a failed stage, the other two are states of their own that no event
    // of this version sets.
    Error = Failed,
    FatalError = 6,
    FailedToComplete = 7,
    // The SQL Server read-model projectors' (056) names: a stage added or queued is Received, a
    // finished one Success.
    Received = Queued,
    Success = Successful
}
