using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.SharePointOnline.Client.Search;
using Microsoft.SharePoint.Client.Search.Query;

namespace PriraTor.Connectors.SharePoint2016.Library;

/// <summary>
/// The Online search of 199's SharePointClient: the files and folders below a URL that match this part's search filter
/// (a keyword search of the site).
/// </summary>
public partial class SharePointClient
{
    /// <summary>
    /// Finds the files and/or folders matching the filter below the URL with a keyword (KQL) search of the site, the
    /// way SharePoint Online searches; at most max_results of them.
    /// </summary>
    public List<SPNode> SearchForNodes(string url, IEnumerable<SPNodeType> include_types, ISearchFilter filter,
        int max_results)
    {
        using var client_context = GetClientContext(url, out var file_weburl);

        var types = include_types.ToList();
        var include_files = types.Contains(SPNodeType.File);
        var include_folders = types.Contains(SPNodeType.Folder);
        var results = new List<SPNode>();
        if (!include_files && !include_folders)
        {
            return results;
        }

        var conditions = new List<string>();
        if (filter != null && !(filter is GroupSearchFilter { Items.Count: 0 }))
        {
            conditions.Add("(" + filter.ToKqlQuery() + ")");
        }

        conditions.Add("path:\"" + url.TrimEnd('/') + "\"");
        if (include_files != include_folders)
        {
            conditions.Add(include_files ? "IsDocument:true" : "IsContainer:true");
        }

        var query = new KeywordQuery(client_context)
        {
            QueryText = string.Join(" AND ", conditions),
            RowLimit = max_results,
            TrimDuplicates = false
        };
        foreach (var property in new[] { "Title", "Path", "FileName", "UniqueId", "IsDocument" })
        {
            query.SelectProperties.Add(property);
        }

        _logger.LogInformation($"Searching: {query.QueryText}");
        var search_result = new SearchExecutor(client_context).ExecuteQuery(query);
        client_context.ExecuteQuery();

        foreach (var row in search_result.Value.SelectMany(table => table.ResultRows))
        {
            var path = row["Path"]?.ToString();
            var is_document = string.Equals(row["IsDocument"]?.ToString(), "true", StringComparison.OrdinalIgnoreCase);
            var node = SPNode.Create(is_document ? row["FileName"]?.ToString() : row["Title"]?.ToString(), path,
                is_document ? SPNodeType.File : SPNodeType.Folder);
            node.ID = row["UniqueId"]?.ToString();
            node.ServerRelativeUrl = Uri.TryCreate(path, UriKind.Absolute, out var uri) ? Uri.UnescapeDataString(uri.AbsolutePath) : path;
            results.Add(node);
        }

        return results.Take(max_results).ToList();
    }
}
