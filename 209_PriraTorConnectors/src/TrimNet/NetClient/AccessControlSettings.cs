/*
 * Parses access control text into the TRIM.SDK enum, accepting "public", "inherited" and "private"
 * in any case.
 */
using System;
using TRIM.SDK;

namespace PriraTor.Connectors.TrimNet.NetClient
{
    internal static class AccessControlSettings
    {
        public const string Public = "PUBLIC";
        public const string Inherited = "INHERITED";
        public const string Private = "PRIVATE";

        internal static TRIM.SDK.AccessControlSettings Parse(string input_value)
        {
            // ToUpperInvariant makes matching case-insensitive regardless of culture; a null input
            // becomes a null switch value and falls to the default.
            switch (input_value?.ToUpperInvariant())
            {
                case Public:
                    return TRIM.SDK.AccessControlSettings.Public;
                case Inherited:
                    return TRIM.SDK.AccessControlSettings.Inherited;
                case Private:
                    return TRIM.SDK.AccessControlSettings.Private;
                default:
                    // Any other text, including an empty string, throws ArgumentException naming
                    // the value.
                    throw new ArgumentException($"Access control setting '{input_value}' is not supported");
            }
        }
    }
}
