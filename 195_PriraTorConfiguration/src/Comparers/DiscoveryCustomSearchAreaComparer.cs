/*
 * Compares two custom search areas edge by edge: they differ when any of Bottom, Left, Right or
 * Top differs under that property type's own Equals.
 */
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Configuration.Comparers;

public class DiscoveryCustomSearchAreaComparer : ModelComparer<DiscoveryCustomSearchArea>
{
    private static DiscoveryCustomSearchAreaComparer _default;

    private DiscoveryCustomSearchAreaComparer(ILogger logger) : base(logger)
    {
        IncludeProperty(p => p.Bottom);
        IncludeProperty(p => p.Left);
        IncludeProperty(p => p.Right);
        IncludeProperty(p => p.Top);
    }

    public static DiscoveryCustomSearchAreaComparer Default(ILogger logger)
    {
        return _default ??= new DiscoveryCustomSearchAreaComparer(logger);
    }
}
