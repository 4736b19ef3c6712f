/*
 * Turns the three optional item-kind flags into query entries, then adds the pagination entries
 * from the base class.
 */
using System.Collections.Generic;

namespace PriraTor.iManageWork.RestApi.QueryParams;

/// <summary>
/// Filters for a folder's children (GET libraries/{id}/folders/{folder}/children): which kinds of item come back.
/// </summary>
public class FolderChildrenQueryParams : PaginationOptions
{
    public bool? ExcludeDocs { get; set; }

    public bool? ExcludeEmails { get; set; }

    public bool? IncludeFolders { get; set; }

    protected override void AppendTo(Dictionary<string, string> dictionary)
    {
        // Only a set flag is sent, written as lowercase "true" or "false". A null flag leaves its
        // key out of the query.
        if (ExcludeDocs.HasValue)
        {
            dictionary.Add("exclude_docs", ExcludeDocs.Value ? "true" : "false");
        }
        if (ExcludeEmails.HasValue)
        {
            dictionary.Add("exclude_emails", ExcludeEmails.Value ? "true" : "false");
        }
        if (IncludeFolders.HasValue)
        {
            dictionary.Add("include_folders", IncludeFolders.Value ? "true" : "false");
        }

        // Runs last, so the base class's pagination entries follow the filters.
        base.AppendTo(dictionary);
    }
}
