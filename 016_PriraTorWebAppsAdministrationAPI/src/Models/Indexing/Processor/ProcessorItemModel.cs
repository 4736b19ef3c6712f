namespace PriraTor.WebApps.Administration.API.Models.Indexing.Processor;

/// <summary>
/// One processor (custom action) run of an item, with the action it runs and its stages.
/// </summary>
public class ProcessorItemModel
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public ProcessorItemProcessingStatus Status { get; set; }
    public DateTimeOffset? Started { get; set; }
    public DateTimeOffset? Finished { get; set; }
    public ProcessorItem Item { get; set; }
    public ProcessorItemActionModel Action { get; set; }
    public ProcessorItemStageModel[] Stages { get; set; } = [];
}

/// <summary>
/// The action a processor run executes; Name is the action's display name or its own name.
/// </summary>
public class ProcessorItemActionModel
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Alias { get; set; }
}

/// <summary>
/// One stage of a processor run; Name and Type come from the action's stage of the same id.
/// </summary>
public class ProcessorItemStageModel
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public int Order { get; set; }
    public ProcessorItemStageStatus Status { get; set; }
    public DateTimeOffset? Started { get; set; }
    public DateTimeOffset? Finished { get; set; }
    public ProcessorItemJobModel[] Jobs { get; set; } = [];
}

/// <summary>
/// One job run by a processor stage.
/// </summary>
public class ProcessorItemJobModel
{
    public Guid Id { get; set; }
    public ProcessorJobStatus Status { get; set; }
    public DateTimeOffset? Started { get; set; }
    public DateTimeOffset? Finished { get; set; }
}
