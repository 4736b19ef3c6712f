namespace PriraTor.WebApps.Administration.API.Models.Indexing.PreProcessor;

/// <summary>
/// One pre-processor run of an item, with its stages and their jobs.
/// </summary>
public class PreProcessorItem
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public PreProcessorStatus Status { get; set; }
    public DateTimeOffset? Started { get; set; }
    public DateTimeOffset? Finished { get; set; }
    public ProcessorItem Item { get; set; }
    public IEnumerable<PreProcessingItemStage> Stages { get; set; } = [];
}

/// <summary>
/// One stage of a pre-processor run; Name comes from the page's stage of the same id.
/// </summary>
public class PreProcessingItemStage
{
    public Guid StageId { get; set; }
    public string Name { get; set; }
    public PreProcessingItemStageStatus Status { get; set; }
    public IEnumerable<PreProcessingItemJob> Jobs { get; set; } = [];
}

/// <summary>
/// One job run by a pre-processing stage.
/// </summary>
public class PreProcessingItemJob
{
    public Guid Id { get; set; }
    public Guid StageId { get; set; }
    public PreProcessorJobStatus Status { get; set; }
    public DateTimeOffset? Started { get; set; }
    public DateTimeOffset? Finished { get; set; }
    public bool CanRetry { get; set; }
}
