using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <summary>
/// Information about a route's Errors directory.
/// </summary>
/// <param name="Path">The directory path.</param>
/// <param name="FileCount">The number of files in the directory.</param>
[DataContract]
public sealed record RouteErrorsDirectoryInfo
{
    /// <summary>
    /// As a record, instances with equal Path and FileCount compare equal.
    /// </summary>
    [DataMember(Name = "path")]
    public required string Path { get; init; }

    [DataMember(Name = "fileCount")]
    public required int FileCount { get; init; }
}
