/*
 * Defines the fixed set of regional service endpoints and looks one up by its display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Leap.Common;

public static class ApiDomains
{
    public static ApiDomain Australia { get; } = new ApiDomain
    {
        Name = "Australia",
        BaseAddress = new Uri("https://au-api.leap.services"),
        ClientId = "YOUR_AU_CLIENT_ID",
        ClientSecret = "YOUR_AU_CLIENT_SECRET",
        ApiKey = "YOUR_AU_API_KEY"
    };

    public static ApiDomain AustraliaB { get; } = new ApiDomain
    {
        Name = "Australia (B)",
        BaseAddress = new Uri("https://au-liveb-api.leap.services"),
        ClientId = "YOUR_AU_CLIENT_ID",
        ClientSecret = "YOUR_AU_CLIENT_SECRET",
        ApiKey = "YOUR_AU_API_KEY"
    };

    public static ApiDomain UnitedKingdom { get; } = new ApiDomain
    {
        Name = "United Kingdom",
        BaseAddress = new Uri("https://uk-api.leap.services"),
        ClientId = "YOUR_UK_CLIENT_ID",
        ClientSecret = "YOUR_UK_CLIENT_SECRET",
        ApiKey = "YOUR_UK_API_KEY"
    };

    /// <summary>
    /// Static initializers run in textual order, so All must stay below the three domains and
    /// AllNames below All, or they would capture nulls.
    /// </summary>
    public static IList<ApiDomain> All { get; } = [Australia, AustraliaB, UnitedKingdom];

    public static IList<string> AllNames { get; } = All.Select(x => x.Name).ToArray();

    public static ApiDomain GetByName(string name)
    {
        // Matching on Name is exact and case-sensitive, so "Australia (B)" finds AustraliaB, while
        // an unknown or null name makes First throw InvalidOperationException.
        return All.First(domain => domain.Name == name);
    }
}
