using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <summary>
/// Document counts since the server was started.
/// </summary>
/// <param name="StartedAt">The time that the server was started.</param>
/// <param name="TotalImportedDocumentCount">The running total of imported documents.</param>
/// <param name="TotalOutputDocumentCount">The running total of documents that have been output.</param>
/// <param name="TotalMovedToErrorsFolderCount">The running total of documents that have been moved to Errors folders.</param>
/// <param name="Routes">Document counts for each route.</param>
[DataContract]
public sealed class ServerMetrics
{
    /// <summary>
    /// Every total below counts from this moment. A restart gives a new StartedAt, and the counts
    /// begin again.
    /// </summary>
    [DataMember(Name = "startedAt")]
    public required DateTimeOffset StartedAt { get; init; }

    [DataMember(Name = "totalImportedDocumentCount")]
    public required long TotalImportedDocumentCount { get; init; }

    [DataMember(Name = "totalOutputDocumentCount")]
    public required long TotalOutputDocumentCount { get; init; }

    [DataMember(Name = "totalMovedToErrorsFolderCount")]
    public required long TotalMovedToErrorsFolderCount { get; init; }

    /// <summary>
    /// Per-route counts. Each RouteMetrics carries the same three kinds of count as the totals
    /// above.
    /// </summary>
    [DataMember(Name = "routes")]
    public required List<RouteMetrics> Routes { get; init; }
}
