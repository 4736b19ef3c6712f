/*
 * Builds the folder search query. Each filter that is set adds one entry, then the pagination
 * entries are appended.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PriraTor.iManageWork.RestApi.QueryParams;

/// <summary>
/// Filters for the folder search (GET libraries/{id}/folders). NameOrDescription is also matched again on the client
/// (RestClientV2.SearchFoldersAsync).
/// </summary>
public class FoldersQueryParams : PaginationOptions
{
    public string? ContainerId { get; set; }

    public string? Custom1 { get; set; }

    public string? Custom2 { get; set; }

    public string? Email { get; set; }

    public List<string>? IncludeIds { get; set; }

    public string? Name { get; set; }

    public string? NameOrDescription { get; set; }

    public string? Owner { get; set; }

    protected override void AppendTo(Dictionary<string, string> dictionary)
    {
        // A null or empty string counts as unset, so "" never reaches the query. The same rule
        // holds for every string filter below.
        if (!string.IsNullOrEmpty(ContainerId))
        {
            dictionary.Add("container_id", ContainerId);
        }
        if (!string.IsNullOrEmpty(Custom1))
        {
            dictionary.Add("custom1", Custom1);
        }
        if (!string.IsNullOrEmpty(Custom2))
        {
            dictionary.Add("custom2", Custom2);
        }
        if (!string.IsNullOrEmpty(Email))
        {
            dictionary.Add("email", Email);
        }
        // Joins the ids with commas under one key. For example, ["12","34"] becomes ids=12,34. A
        // null or empty list adds nothing.
        if (IncludeIds != null && IncludeIds.Count > 0)
        {
            dictionary.Add("ids", string.Join(",", IncludeIds));
        }
        if (!string.IsNullOrEmpty(Name))
        {
            dictionary.Add("name", Name);
        }
        if (!string.IsNullOrEmpty(NameOrDescription))
        {
            dictionary.Add("name_or_description", NameOrDescription);
        }
        if (!string.IsNullOrEmpty(Owner))
        {
            dictionary.Add("owner", Owner);
        }

        // Called after the filters, so pagination keys come last.
        base.AppendTo(dictionary);
    }
}
