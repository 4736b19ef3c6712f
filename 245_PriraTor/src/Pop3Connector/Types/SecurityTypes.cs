using System;
using System.Collections.Generic;
using System.Linq;

namespace Pop3Connector.Types
{
    /// <summary>Connection security choices; explicit (STLS) and implicit differ in when TLS starts.</summary>
    internal enum SecurityTypes
    {
        NoSecurity,
        ExplicitSSLTLS,
        ImplicitSSLTLS,
    }

    /// <summary>Maps between the security display names of the connection setting and the SecurityTypes values.</summary>
    internal static class SecurityTypesConverter
    {
        public const string None = "None";
        public const string ExplicitSslTls = "Explicit SSL/TLS";
        public const string ImplicitSslTls = "Implicit SSL/TLS";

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

        internal static IEnumerable<string> GetNames() => Enum.GetValues<SecurityTypes>().Select(ToName);
    }
}
