using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <summary>
/// Information about a route's metrics since the server was started.
/// </summary>
/// <param name="Name">The name of the route.</param>
/// <param name="ImportedDocumentCount">The number of documents that have been imported for the route.</param>
/// <param name="OutputDocumentCount">The number of documents that have been output for the route.</param>
/// <param name="MovedToErrorsFolderCount">The number of documents that have been moved to the Errors folder for the route.</param>
/// <param name="Rules">Document output counts for each Output Rule of the route.</param>
[DataContract]
public sealed class RouteMetrics
{
    [DataMember(Name = "name")]
    public required string Name { get; init; }

    /// <summary>
    /// These counts cover only the time since the server started. They are longs, so they don't
    /// wrap at int.MaxValue.
    /// </summary>
    [DataMember(Name = "importedDocumentCount")]
    public required long ImportedDocumentCount { get; init; }

    [DataMember(Name = "outputDocumentCount")]
    public required long OutputDocumentCount { get; init; }

    [DataMember(Name = "movedToErrorsFolderCount")]
    public required long MovedToErrorsFolderCount { get; init; }

    /// <summary>
    /// Holds one entry per Output Rule of the route, each with its own OutputDocumentCount.
    /// </summary>
    [DataMember(Name = "rules")]
    public required List<RouteRuleMetrics> Rules { get; init; }
}
