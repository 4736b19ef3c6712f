namespace PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2
{
    /// <summary>
    /// Numbers are set explicitly, so stored values keep their meaning.
    /// </summary>
    public enum JobStatus
    {
        Running = 0,
        Failed = 1,
        Successful = 2,
        Cancelled = 3,
        Skipped = 4,
        // The read-model projectors name a successful job Success.
        Success = Successful
    }
}
