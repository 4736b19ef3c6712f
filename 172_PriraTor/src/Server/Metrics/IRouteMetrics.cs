using System.Collections.Generic;

namespace PriraTor.Server.Metrics;

/// <summary>
/// Tracks metrics about a single route
/// </summary>
public interface IRouteMetrics
{
    /// <summary>
    /// Gets the name of the route
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the number of documents prirator assigned to this route
    /// </summary>
    long ImportedDocumentCount { get; }

    /// <summary>
    /// Gets the number of documents that have been move to the error folder due to failed rules
    /// </summary>
    long MovedToErrorsFolderCount { get; }

    /// <summary>
    /// Gets the rules that prirator has processed for this route
    /// </summary>
    IReadOnlyList<IRouteRuleMetrics> Rules { get; }
}

/// <summary>
/// Tracks metrics about a single rule
/// </summary>
public interface IRouteRuleMetrics
{
    /// <summary>
    /// Gets the rule name
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the number of documents that were assigned to this rule
    /// </summary>
    long OutputDocumentCount { get; }
}
