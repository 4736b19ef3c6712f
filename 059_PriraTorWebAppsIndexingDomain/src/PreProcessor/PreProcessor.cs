namespace PriraTor.WebApps.Indexing.Domain.PreProcessor;

/// <summary>
/// Where a pre-processor run begins, plus the stages it may use.
/// </summary>
public class PreProcessorInstructions
{
    /// <summary>
    /// Expected to match the Id of one entry in Stages; nothing here enforces that.
    /// </summary>
    public Guid StartStage { get; set; }
    
    /// <summary>
    /// Starts null when not set.
    /// </summary>
    public StageInstruction[] Stages { get; set; }
}

/// <summary>
/// Outcome reported for one job within a stage.
/// </summary>
public class PreProcessorJobResult
{
    public Guid StageId { get; set; }
    
    public Guid JobId { get; set; }
    
    /// <summary>
    /// Null when no next stage follows.
    /// </summary>
    public Guid? NextStage { get; set; }
    
    /// <summary>
    /// True when the job split the stage; it pairs with the StageSplit event.
    /// </summary>
    public bool Split { get; set; }

    public JobResultStatus Status { get; set; }
    
    public bool Indexed { get; set; }
    
    public Guid? ActionId { get; set; }
    
    /// <summary>
    /// Set only when the result routes the item to another queue.
    /// </summary>
    public Guid? RouteQueueId { get; set; }
}

/// <summary>
/// Pre-processor stage status. It is a different type from the enums of the same name elsewhere;
/// Queued is value 0.
/// </summary>
public enum StageStatus
{
    Queued,
    Running,
    Completed,
    Skipped,
    Failed,
    Split,
    // Names the PreProcessor aggregate (058) gives the same states: a stage that succeeded, and a
    // split stage waiting for the jobs it spawned.
    Succeeded = Completed,
    AwaitingJobs = Split
}

/// <summary>
/// Pending is value 0, so an unset status reads Pending.
/// </summary>
public enum PreProcessorStatus
{
    Pending,
    Queued,
    Running,
    Completed,
    Failed,
    Cancelled,
    Skipped,
    // The PreProcessor aggregate (058): a stage's job is out, and only FinishStage is accepted.
    Waiting,
    // The aggregate's name for a pre-processor that is created and not yet started.
    Created = Pending,
    // Names 056 uses: its process manager records a finished run as Succeeded, and the next stage
    // is enqueued only while the pre-processor is Started.
    Succeeded = Completed,
    Started = Running
}


/// <summary>
/// Status is not set by the constructor, so a new stage reads Queued.
/// </summary>
public class Stage
{
    public Stage(Guid id)
    {
        // Created empty so jobs can be added without a null check.
        Jobs = new List<Job>();
        Id = id;
    }

    public Guid Id { get; set; }

    public StageStatus Status { get; set; }

    public List<Job> Jobs { get; set; }
}
