namespace PriraTor.WebApps.Indexing.Domain.PreProcessor;

/// <summary>
/// Result of a single job. Success is value 0.
/// </summary>
public enum JobResultStatus
{
    Success,
    Failed,
    Skipped,
    Cancelled
}

/// <summary>
/// Status is not set by the constructor, so a new job reads Running (value 0).
/// </summary>
public enum JobStatus
{
    Running,
    Cancelled,
    Failed,
    Complete
}

public class Job
{
    public Job(Guid jobId)
    {
        Id = jobId;
    }

    public Guid Id { get; set; }
    
    public JobStatus Status { get; set; }
}
