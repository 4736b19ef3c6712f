/*
 * Adds email and query entries when non-empty, then the pagination entries.
 */
using System.Collections.Generic;

namespace PriraTor.iManageWork.RestApi.QueryParams;

/// <summary>
/// Filters for the user search (GET libraries/{id}/users).
/// </summary>
public class UsersQueryParams : PaginationOptions
{
    public string? Email { get; set; }

    public string? Query { get; set; }

    protected override void AppendTo(Dictionary<string, string> dictionary)
    {
        // An empty string is treated the same as null and is left out.
        if (!string.IsNullOrEmpty(Email))
        {
            dictionary.Add("email", Email);
        }
        if (!string.IsNullOrEmpty(Query))
        {
            dictionary.Add("query", Query);
        }

        base.AppendTo(dictionary);
    }
}
