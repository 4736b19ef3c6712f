namespace PriraTor.WebApps.Indexing.ReadModel.PreProcessing;

/// <summary>
/// Pending is 0, so a default stage status reads as Pending.
/// </summary>
public enum StageStatus
{
    Pending = 0,
    Queued = 1,
    Running = 2,
    Success = 3,
    Skipped = 4,
    Failed = 5,
    Cancelled = 6,
    Split = 7,
    // A stage whose job did not answer in time (089's retry handler retries it as it does a failed one).
    TimedOut = 8
}
