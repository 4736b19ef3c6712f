// Missing from the shipped part: the FTP connection's types and their setting names, written from their callers
// (the connection settings list them by name and ConnectionOptions carries them to the session).
namespace PriraTor.Connectors.Ftp.Types;

/// <summary>How the session secures the FTP connection.</summary>
internal enum SecurityTypes
{
    NoSecurity,
    ExplicitTls,
    ImplicitTls
}

internal static class SecurityTypesConverter
{
    private static readonly (SecurityTypes Type, string Name)[] NAMES =
    [
        (SecurityTypes.NoSecurity, "None"),
        (SecurityTypes.ExplicitTls, "Explicit TLS"),
        (SecurityTypes.ImplicitTls, "Implicit TLS")
    ];

    public static string ToName(SecurityTypes type) => NAMES.First(item => item.Type == type).Name;

    /// <summary>An unknown or empty name gives NoSecurity, the setting's default.</summary>
    public static SecurityTypes FromName(string? name) =>
        NAMES.FirstOrDefault(item => string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase)).Type;

    public static IEnumerable<string> GetNames() => NAMES.Select(item => item.Name);
}
