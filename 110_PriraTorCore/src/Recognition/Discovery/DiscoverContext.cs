/*
 * Holds the required, init-only settings for a discovery run: design mode, whether to find all
 * matches, and ProfileMatchCount values keyed by string.
 */
using PriraTor.Discovery;

using System.Collections.Generic;

namespace PriraTor.Core.Recognition.Discovery;
public class DiscoverContext
{
    public DiscoverContext()
    {
    }

    public required bool DesignMode { get; init; }
    public required bool FindAllMatches { get; init; }
    public required Dictionary<string, ProfileMatchCount> ProfileMatchCounts { get; init; }
}
