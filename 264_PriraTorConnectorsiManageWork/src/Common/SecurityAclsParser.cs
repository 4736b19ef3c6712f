/*
 * Turns one delimited string into a list of SecurityTrustee entries, pairing each trustee id with
 * the level parsed by SecurityAccessLevelParser.
 */
using System;
using System.Collections.Generic;
using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.Connectors.iManageWork.Common
{
    internal static class SecurityAclsParser
    {
        private const string DELIMITER = "||";

        public static IReadOnlyList<SecurityTrustee> ParseOrNull(string input_value)
        {
            // Null or empty input gives null rather than an empty list.
            if (string.IsNullOrEmpty(input_value))
                return null;

            var results = new List<SecurityTrustee>();

            var span = input_value.Split(DELIMITER).AsSpan();

            // Parts must come in id and access pairs. "a||READ||b" splits into 3 parts and throws
            // FormatException.
            if(span.Length %2 != 0)
                throw new FormatException("Security ACLs are incorrectly formatted. " +
                                          "Should be TRUSTEE1||ACCESS1||TRUSTEE2||ACCESS2.\n" +
                                          $"Value='{input_value}'");

            for (var i = 0; i < span.Length; i += 2)
            {
                var slice = span.Slice(i, 2);
                var id = slice[0];
                // An unknown level throws ArgumentException, so one bad pair aborts the whole
                // list.
                var access = SecurityAccessLevelParser.Parse(slice[1]);

                results.Add(new SecurityTrustee
                {
                    Id = id,
                    AccessLevel = access
                });
            }

            return results;
        }
    }
}
