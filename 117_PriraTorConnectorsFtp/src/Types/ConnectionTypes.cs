// Missing from the shipped part: written from its callers (see SecurityTypes.cs).
namespace PriraTor.Connectors.Ftp.Types;

/// <summary>Which side opens the FTP data connection.</summary>
internal enum ConnectionTypes
{
    Passive,
    Active
}

internal static class ConnectionTypesConverter
{
    private static readonly (ConnectionTypes Type, string Name)[] NAMES =
    [
        (ConnectionTypes.Passive, "Passive"),
        (ConnectionTypes.Active, "Active")
    ];

    public static string ToName(ConnectionTypes type) => NAMES.First(item => item.Type == type).Name;

    /// <summary>An unknown or empty name gives Passive, the setting's default.</summary>
    public static ConnectionTypes FromName(string? name) =>
        NAMES.FirstOrDefault(item => string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase)).Type;

    public static IEnumerable<string> GetNames() => NAMES.Select(item => item.Name);
}
