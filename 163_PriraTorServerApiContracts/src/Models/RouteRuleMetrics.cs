/*
 * Output document count for one Output Rule, listed in RouteMetrics.Rules under its rule name.
 */
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

[DataContract]
public sealed class RouteRuleMetrics
{
    [DataMember(Name = "name")]
    public required string Name { get; init; }

    [DataMember(Name = "outputDocumentCount")]
    public required long OutputDocumentCount { get; init; }
}
