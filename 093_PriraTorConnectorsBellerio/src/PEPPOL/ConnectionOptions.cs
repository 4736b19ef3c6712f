/*
 * Holds the five required settings of one connection and maps the two display names of the
 * connection type to its enum values.
 */
using System.Diagnostics;

namespace PriraTor.Connectors.Bellerio.PEPPOL;

internal record ConnectionOptions
{
    public required Uri ServiceUrl { get; init; }
    public required ConnectionTypes ConnectionType { get; init; }
    public required string ClientId { get; init; }
    public required string ClientSecret { get; init; }
    public required string RedirectUri { get; init; }
}

internal static class ConnectionTypeNames
{
    public const string MultiUser = "Multi-User";
    public const string SingleUser = "Single-User";

    /// <summary>
    /// Builds a new array on each access.
    /// </summary>
    public static string[] All => [MultiUser, SingleUser];

    public static ConnectionTypes Parse(string input)
    {
        // Matching is exact and case-sensitive; any other text, including a differently cased name
        // or null, throws.
        return input switch
        {
            MultiUser => ConnectionTypes.MultiUser,
            SingleUser => ConnectionTypes.SingleUser,
            _ => throw new UnreachableException("Unexpected connection type " + input),
        };
    }
}
