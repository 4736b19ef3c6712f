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
    AwaitingExport = 9
}
