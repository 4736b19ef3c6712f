/*
 * Compares two connection profile references on Name, UseDynamicName and Uid, with a null string
 * counted equal to an empty one; one shared instance is built on first request.
 */
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Configuration.Comparers;

public class ConnectionProfileReferenceComparer : ModelComparer<ConnectionProfileReference>
{
    private static ConnectionProfileReferenceComparer _default;

    private ConnectionProfileReferenceComparer(ILogger logger) : base(logger)
    {
        IncludeProperty(p => p.Name, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
        IncludeProperty(p => p.UseDynamicName);
        IncludeProperty(p => p.Uid, ValueComparers.StringsAreEqualTreatingNullAsEmpty);
    }

    public static ConnectionProfileReferenceComparer Default(ILogger logger)
    {
        // The first caller's logger is kept; later calls get that same instance whatever logger
        // they pass.
        return _default ??= new ConnectionProfileReferenceComparer(logger);
    }
}
