using PriraTor.iManageWork.RestApi.Authentication;
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.iManageWork.Common;

/// <summary>
/// Provides access to names of access levels
/// </summary>
internal static class AccessLevelNames
{
    public const string User = "user";
    public const string Admin = "admin";

    /// <summary>
    /// Returns all access level names
    /// </summary>
    public static IReadOnlyList<string> All => [Admin, User];

    /// <summary>
    /// Parses a string to an access level. Throws exception on invalid value.
    /// </summary>
    /// <param name="name">The name of the access level</param>
    /// <returns>The access level represented by name</returns>
    public static AccessLevels Parse(string name)
    {
        // Matching is exact and case-sensitive, so "Admin" or " admin" throws
        // NotSupportedException. The constants double as the case labels, so changing one changes
        // what Parse accepts.
        return name switch
        {
            Admin => AccessLevels.Admin,
            User => AccessLevels.User,
            _ => throw new NotSupportedException($"Access level is {name} is not supported")
        };
    }
}
