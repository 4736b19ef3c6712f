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
        // Names the read-model projectors use: a new processor is Configuring, a finished one
        // Successful. Same numbers as Pending and Completed.
        Configuring = Pending,
        Successful = Completed
    }
}
