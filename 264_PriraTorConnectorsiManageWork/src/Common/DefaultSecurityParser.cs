using PriraTor.iManageWork.RestApi.Models;
using System;

namespace PriraTor.Connectors.iManageWork.Common
{
    internal static class DefaultSecurityParser
    {
        /// <summary>
        /// Parses the given input value to a DefaultSecurity enum OR returns NULL 
        /// If the input value is null or empty.
        /// </summary>
        public static DefaultSecurity? ParseOrNull(string input_value)
        {
            // Null or empty input yields null, so a missing setting is distinct from a parse
            // failure.
            if (string.IsNullOrEmpty(input_value))
                return null;

            // Matching ignores case, so "Private" and "PRIVATE" both parse, but the accepted word
            // for Viewable is "view".
            return input_value.ToLowerInvariant() switch
            {
                "private" => DefaultSecurity.Private,
                "public" => DefaultSecurity.Public,
                "view" => DefaultSecurity.Viewable,

                _ => throw new Exception($"Default security value {input_value} is not supported"),
            };
        }
    }
}
