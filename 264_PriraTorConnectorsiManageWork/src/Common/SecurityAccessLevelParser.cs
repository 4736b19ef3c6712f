/*
 * Maps an access-level word to the SecurityAccess enum, ignoring case, and rejects any other word.
 */
using System;
using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.Common
{
    internal static class SecurityAccessLevelParser
    {
        public static SecurityAccess Parse(string input_value)
        {
            // A null input skips ToUpperInvariant through ?. and reaches the default arm, which
            // throws ArgumentException. "readWrite" becomes READWRITE and maps to READ_WRITE, but
            // "READ_WRITE" itself throws.
            return input_value?.ToUpperInvariant() switch
            {
                "ALL" => SecurityAccess.ALL,
                "NONE" => SecurityAccess.NONE,
                "READ" => SecurityAccess.READ,
                "READWRITE" => SecurityAccess.READ_WRITE,
                _ => throw new ArgumentException($"{input_value} is not a supported Access level")
            };
        }
    }
}
