/*
 * Adds every key/value pair from the sequence to the given Dapper parameter set and returns that
 * same set, so calls can chain.
 */
using Dapper;
using System.Collections.Generic;

namespace PriraTor.WebApps.Forms;

public static class DapperExtensions
{
    public static DynamicParameters AddRange(this DynamicParameters parameters, IEnumerable<KeyValuePair<string, object>> dictionary)
    {
        foreach (var entry in dictionary)
        {
            parameters.Add(entry.Key, entry.Value);
        }
        return parameters;
    }
}
