namespace PriraTor.WebApps.Indexing.ReadModel.PreProcessing;

/// <summary>
/// Configuring is 0, so an unset status reads as Configuring.
/// </summary>
public enum Status
{
    Configuring = 0,
    Pending = 1,
    Running = 2,
    Successful = 3,
    Failed = 4,
    Cancelled = 5,
    Split = 6,
    Queued = 7,
    Skipped = 8,
    // A run done with its stages and waiting for its output to be exported; the indexing API counts it as still
    // running. No event of this version sets it.
    AwaitingExport = 9,
    // Written for the build: the indexing API's item status handler (024 GetItemStatusHandler) names a pre-processor's
    // states as another version did. Waiting is a pre-processor made and not yet started (Configuring), Run one that is
    // running, Finalised one done (Successful), Restarted one that failed and waits to be retried (its only Failed
    // state), RunCompleted one done with its stages and waiting for export.
    Waiting = Configuring,
    Run = Running,
    Finalised = Successful,
    Restarted = Failed,
    RunCompleted = AwaitingExport,
    // A pre-processor whose stages were edited; a state of its own that no event of this version sets.
    Edited = 10
}
