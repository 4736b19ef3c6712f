using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <summary>
/// Information about the Exceptions Output rule.
/// </summary>
/// <param name="Name">The name of the rule.</param>
/// <param name="OutputFolder">The star-delimited directory path supplied by the Output Rule's file naming plugin.</param>
/// <param name="FileCount">The number of files in the directory supplied by the Output Rule's file naming plugin.</param>
[DataContract]
public sealed record RouteExceptionsRuleInfo
{
    /// <summary>
    /// As a record, instances with equal fields compare equal. RouteSummary holds three of these,
    /// one per exceptions rule.
    /// </summary>
    [DataMember(Name = "name")]
    public required string Name { get; init; }

    [DataMember(Name = "outputFolder")]
    public required string OutputFolder { get; init; }

    [DataMember(Name = "fileCount")]
    public required int FileCount { get; init; }
}
