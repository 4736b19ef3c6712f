/*
 * Splits on ';' and skips empty entries, then splits each entry at its first '=', so values may
 * contain '='. For example, "AccountName=a;AccountKey=xy==" yields AccountName→a and
 * AccountKey→xy==.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.AzureBlobStorage
{
    /// <summary>
    /// Parses an Azure storage account connection string.
    /// </summary>
    internal static class ConnectionStringParser
    {
        public static IDictionary<string, string> Parse(string connection_string)
        {
            var result = new Dictionary<string, string>();

            foreach (var keyValuePair in connection_string.Split(";", StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = keyValuePair.Split("=", 2);

                if (parts.Length == 2)
                {
                    // Keys are not trimmed, and a repeated key makes Dictionary.Add throw.
                    result.Add(parts[0], parts[1]);
                }
                else
                {
                    throw new Exception("Connection string settings must formatted as \"name=value\".");
                }
            }

            return result;
        }
    }
}
