using Newtonsoft.Json;
using PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration;
using Newtonsoft.Json.Converters;

namespace PriraTor.WebApps.App.Indexing.API.Models;

/// <summary>
/// Explicit values let stored or serialised numbers keep their meaning, so append new members
/// without renumbering.
/// </summary>
public enum ItemPreProcessingStatus
{
    Configuring = 0,
    Pending = 1,
    Running = 2,
    Successful = 3,
    Failed = 4,
    Cancelled = 5,
    Split = 6,
    Queued = 7,
    Skipped = 8,
}

public enum ItemProcessorStageStatus
{
    Queued,
    Running,
    Cancelled,
    Skipped,
    Failed,
    Successful
}

/// <summary>
/// Serialised as member names, so renaming a member changes the JSON contract.
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum ItemNotePriority
{
    Hidden,
    Information,
    Success,
    Warning,
    Danger
}

/// <summary>
/// The member order differs from ItemProcessingStatus, so converting between the two by integer
/// value would mix up the statuses.
/// </summary>
public enum ItemProcessorStatus { Running, Failed, Successful, Cancelled }

public enum ItemStatus
{
    /// <summary>
    /// the Item is waiting to be picked up by server
    /// </summary>
    Enqueued,

    /// <summary>
    /// the Item have been dequeued by server
    /// during this phase indexing process happens
    /// </summary>
    Dequeued,

    /// <summary>
    /// Final step
    /// Item have been indexed into ECM system
    /// </summary>
    Indexed
}
