using System;
using System.Collections.Generic;

namespace PriraTor.Server.Metrics;

/// <summary>
/// Tracks prirator activity against a server's routes
/// </summary>
public interface IRouteServerMetrics
{
    /// <summary>
    /// Gets the time the server started
    /// </summary>
    DateTime StartedAt { get; }

    /// <summary>
    /// Gets the routes that are being tracked
    /// </summary>
    IReadOnlyList<IRouteMetrics> Routes { get; }
}
