namespace PriraTor.WebApps.Indexing.Domain.ProcessorV2;

/// <summary>
/// Overall run status for a V2 processor. It is separate from the V2 StageStatus enum.
/// </summary>
public enum Status
{
    Running,
    Failed,
    Successful,
    Cancelled,
    // The V2 process manager calls a processor in progress Queued; it never sets it, so it reads the
    // default, Running.
    Queued = Running,
    // The SQL Server read-model projectors' (056) names: a started processor is Received or
    // Pending, a failed one Fail.
    Received = Running,
    Pending = Running,
    Fail = Failed,
}
