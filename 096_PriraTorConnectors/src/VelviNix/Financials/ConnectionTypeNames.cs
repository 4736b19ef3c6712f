/*
 * Maps the two connection-type display names to ConnectionTypes values, and lists them through
 * All.
 */
using System;
using System.Collections.Generic;
using VelviNix.FinancialsApis;

namespace PriraTor.Connectors.VelviNix.Financials;

public static class ConnectionTypeNames
{
    public const string BusinessView = "Business View";
    public const string DataModel = "Data Model";

    public static IEnumerable<string> All => [BusinessView, DataModel];

    public static ConnectionTypes Parse(string input)
    {
        // Matching is exact and case-sensitive, so "business view" or a null input falls to the
        // discard arm and throws NotSupportedException.
        var result = input switch
        {
            BusinessView => ConnectionTypes.BusinessView,
            DataModel => ConnectionTypes.DataModel,
            _ => throw new NotSupportedException($"Connection type {input} is not supported")
        };

        return result;
    }
}
