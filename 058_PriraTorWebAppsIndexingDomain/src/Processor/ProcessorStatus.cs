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
        Failed
    }
}
