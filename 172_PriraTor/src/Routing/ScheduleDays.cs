using System;

namespace PriraTor.Routing;

/// <summary>
/// Indicates which days in the routing schedule are enabled.
/// </summary>
[Flags]
public enum ScheduleDays
{
    /// <summary>
    /// Bit values match the Monday-first index computed in RouteSchedule.IsScheduled.
    /// </summary>
    Monday    = 1,
    Tuesday   = 2,
    Wednesday = 4,
    Thursday  = 8,
    Friday    = 16,
    Saturday  = 32,
    Sunday    = 64,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    None = 0,
}
