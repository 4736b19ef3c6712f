/*
 * Translates SecurityTypes values to and from the display names held in the public constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ImapConnector.Types;

static class SecurityTypesConverter
{
    public const string None = "None";
    public const string ExplicitSslTls = "Explicit SSL/TLS";
    public const string ImplicitSslTls = "Implicit SSL/TLS";

    /// <summary>
    /// The match is exact and case-sensitive; any other text, null included, throws.
    /// </summary>
    internal static SecurityTypes FromName(string value) =>
        value switch
        {
            None => SecurityTypes.NoSecurity,
            ExplicitSslTls => SecurityTypes.ExplicitSSLTLS,
            ImplicitSslTls => SecurityTypes.ImplicitSSLTLS,
            _ => throw new Exception($"Invalid security type name - {value}")
        };

    internal static string ToName(SecurityTypes value) =>
        value switch
        {
            SecurityTypes.ExplicitSSLTLS => ExplicitSslTls,
            SecurityTypes.ImplicitSSLTLS => ImplicitSslTls,
            _ => None
        };

    /// <summary>
    /// Lazily maps each defined enum value through ToName; nothing is materialised, so each
    /// enumeration repeats the work.
    /// </summary>
    internal static IEnumerable<string> GetNames()
    {
        return Enum.GetValues(typeof(SecurityTypes))
            .Cast<SecurityTypes>()
            .Select(st => ToName(st));
    }
}
