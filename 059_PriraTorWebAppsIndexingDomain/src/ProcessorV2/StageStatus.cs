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
    Faulted = Failed
}
