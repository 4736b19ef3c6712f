namespace PriraTor.WebApps.Indexing.Domain.Processor
{
    /// <summary>
    /// Values are not numbered, so Queued is zero and the default.
    /// </summary>
    public enum ProcessorStatus
    {
        Queued,
        Pending,
        Running,
        Completed,
        Failed,
        // Names the read-model projectors and the process manager use: a new processor is
        // Configuring or Created, a started one Started, a finished one Successful.
        Configuring = Pending,
        Created = Pending,
        Started = Running,
        Successful = Completed,
        // The SQL Server read-model projector's (056) names: a new processor is Received, a
        // finished one Success.
        Received = Pending,
        Success = Completed,
        // The indexing processing view's (090) names: a processor waiting to start, and one queued to run.
        Waiting = Pending,
        Enqueued = Queued
    }
}
