/*
 * Status and action enums for processing: separate status sets for stages, jobs and items, the
 * actions the bulk endpoints accept, and confidence badge levels.
 */
using System.Runtime.Serialization;

namespace PriraTor.WebApps.App.Indexing.API.Models.Processing;

public enum ProcessorStageStatus
{
    Queued,
    Running,
    Successful,
    Cancelled,
    Skipped,
    Failed,
}

public enum ProcessingJobStatus
{
    Running, Failed, Successful, Cancelled,Skipped
}

public enum ItemProcessingStatus
{
    Running, Failed, Successful, Cancelled
}

public enum BulkPreProcessorAction
{
    Cancel,Retry,Skip
}

public enum BulkProcessorAction
{
    Cancel,Retry,Fail
}

public enum ConfidenceBadgeDisplayLevel
{
    /// <summary>
    /// EnumMember sets the lowercase text that serializers honouring it read and write, so High is
    /// written as "high".
    /// </summary>
    [EnumMember(Value = "high")]
    High,
    [EnumMember(Value = "medium")]
    Medium,
    [EnumMember(Value = "low")]
    Low,
    [EnumMember(Value = "none")]
    None
}
