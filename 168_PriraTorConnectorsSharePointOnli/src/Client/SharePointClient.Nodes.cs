using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Extensions.Logging;
using Microsoft.SharePoint.Client;
using PriraTor.Connectors.SharePoint.Library;
using PriraTor.Connectors.SharePointOnline.Client.Search;
using Microsoft.SharePoint.Client.Search.Query;

namespace PriraTor.Connectors.SharePointOnline.Client;

/// <summary>
/// The browse and search half of SharePointClient: the folders and files below a folder, and the files and folders
/// below a URL that match a search filter (a keyword search of the site).
/// </summary>
public partial class SharePointClient
{
    private const string FILE_SYSTEM_OBJECT_TYPE_FIELD = "FSObjType";

    /// <summary>
    /// Adds the folders (and, when asked, the files) directly below the list folder the URL points at.
    /// </summary>
    private void GetSubFolders(ClientContext client_context, WebUrl file_weburl, bool include_files,
        SpObservableCollection<SpNode> node_collection, CancellationToken cancellation_token)
    {
        var list = GetListFromWebByRootFolder(client_context, file_weburl.ListRootFolder);
        var folder_url = "/" + SpHelper.UrlJoin(client_context.Web.ServerRelativeUrl, file_weburl.FileUrl).Trim('/');

        _logger.LogInformation("Getting sub folders of '" + folder_url + "'");
        var query = new CamlQuery
        {
            ViewXml = include_files
                ? "<View><Query></Query></View>"
                : new XElement("View", new XElement("Query", new XElement("Where",
                    FileSystemObjectTypeCondition(SpNodeType.FOLDER)))).ToString(SaveOptions.DisableFormatting),
            FolderServerRelativeUrl = folder_url,
        };
        var items = list.GetItems(query);
        client_context.Load(items);
        client_context.ExecuteQuery();

        cancellation_token.ThrowIfCancellationRequested();
        node_collection.AddRange(items.Select(item => GetListItemInfo(client_context, item)));
    }

    /// <summary>
    /// Finds the files and/or folders matching the filter below the URL with a keyword (KQL) search of the site, the
    /// way SharePoint Online searches; at most max_results of them.
    /// </summary>
    public List<SpNode> SearchForNodes(string url, IEnumerable<SpNodeType> include_types, ISearchFilter filter,
        int max_results)
    {
        using var client_context = GetClientContext(url, out var file_weburl);

        var types = include_types.ToList();
        var include_files = types.Contains(SpNodeType.File);
        var include_folders = types.Contains(SpNodeType.Folder);
        var results = new List<SpNode>();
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
            var node = SpNode.Create(is_document ? row["FileName"]?.ToString() : row["Title"]?.ToString(), path,
                is_document ? SpNodeType.File : SpNodeType.Folder);
            node.Id = row["UniqueId"]?.ToString();
            node.ServerRelativeUrl = Uri.TryCreate(path, UriKind.Absolute, out var uri) ? Uri.UnescapeDataString(uri.AbsolutePath) : path;
            results.Add(node);
        }

        return results.Take(max_results).ToList();
    }

    private static XElement FileSystemObjectTypeCondition(SpNodeType type)
    {
        return new XElement("Eq", new XElement("FieldRef", new XAttribute("Name", FILE_SYSTEM_OBJECT_TYPE_FIELD)),
            new XElement("Value", new XAttribute("Type", "Integer"),
                type == SpNodeType.Folder ? (int)FileSystemObjectType.Folder : (int)FileSystemObjectType.File));
    }
}
