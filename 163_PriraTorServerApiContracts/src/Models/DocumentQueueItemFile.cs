using System;
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <param name="Id">The ID of the DocumentQueueItemFile entity.</param>
/// <param name="QueueItemId">The ID of the DocumentQueueItem entity that references the file.</param>
/// <param name="CreatedTime">The time when the file was created.</param>
/// <param name="ModifiedTime">The time when the file was last modified.</param>
/// <param name="Name">The name of the file, with its extension.</param>
/// <param name="Size">The size of the file in bytes.</param>
[DataContract]
public sealed class DocumentQueueItemFile
{
    [DataMember(Name = "id")]
    public required Guid Id { get; init; }

    /// <summary>
    /// Many files can share one QueueItemId. It links each file to its DocumentQueueItem and does
    /// not identify the file itself.
    /// </summary>
    [DataMember(Name = "queueItemId")]
    public required Guid QueueItemId { get; init; }

    [DataMember(Name = "createdTime")]
    public required DateTimeOffset CreatedTime { get; init; }

    [DataMember(Name = "modifiedTime")]
    public required DateTimeOffset ModifiedTime { get; init; }

    [DataMember(Name = "name")]
    public required string Name { get; init; }

    /// <summary>
    /// Size is a long, so byte counts above int.MaxValue (about 2 GB) still fit.
    /// </summary>
    [DataMember(Name = "size")]
    public required long Size { get; init; }
}
