/*
 * Converts security types to and from display names: FromName needs an exact name and throws
 * otherwise, ToName falls back to "None", and GetNames lists one name per enum value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Types
{
  /// <summary>
  /// Converts security types to and from their display names.
  /// </summary>
  internal static class SecurityTypesConverter
  {
    public const string None = "None";
    public const string ExplicitSslTls = "Explicit SSL/TLS";
    public const string ImplicitSslTls = "Implicit SSL/TLS";

    internal static SecurityTypes FromName(string value)
    {
      switch (value)
      {
        case None: return SecurityTypes.NoSecurity;
        case ExplicitSslTls: return SecurityTypes.ExplicitSSLTLS;
        case ImplicitSslTls: return SecurityTypes.ImplicitSSLTLS;
        // Matching is ordinal and case-sensitive, so "none" or a null value reaches this throw.
        default: throw new Exception("Invalid security type name - " + value);
      }
    }

    internal static string ToName(SecurityTypes value)
    {
      switch (value)
      {
        case SecurityTypes.ExplicitSSLTLS: return ExplicitSslTls;
        case SecurityTypes.ImplicitSSLTLS: return ImplicitSslTls;
        default: return None;
      }
    }

    internal static IEnumerable<string> GetNames()
    {
      // The sequence is lazy, so each enumeration calls Enum.GetValues and ToName again.
      return Enum.GetValues(typeof(SecurityTypes)).Cast<SecurityTypes>().Select(ToName);
    }
  }
}
