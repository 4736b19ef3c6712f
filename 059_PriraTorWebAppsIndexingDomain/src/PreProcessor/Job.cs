namespace PriraTor.WebApps.Indexing.Domain.PreProcessor;

/// <summary>
/// Result of a single job. Success is value 0.
/// </summary>
public enum JobResultStatus
{
    Success,
    Failed,
    Skipped,
    Cancelled,
    // The PreProcessor aggregate's (058) name for a successful result.
    Successful = Success,
    // The pre-processing coordinator's and job handlers' (056) names for the same results.
    Succeeded = Success,
    Failure = Failed,
    // The cancel-running-stage handler's (056) name for a running job that is stopped.
    QuitInstance = Cancelled
}

/// <summary>
/// Status is not set by the constructor, so a new job reads Running (value 0).
/// </summary>
public enum JobStatus
{
    Running,
    Cancelled,
    Failed,
    Complete,
    // The PreProcessor aggregate's (058) name for the job a started stage hands out, the one
    // job state before its result.
    Queued = Running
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
