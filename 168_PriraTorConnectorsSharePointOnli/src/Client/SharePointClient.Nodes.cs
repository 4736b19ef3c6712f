using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Extensions.Logging;
using Microsoft.SharePoint.Client;
using PriraTor.Connectors.SharePoint.Library;
using PriraTor.Connectors.SharePointOnline.Client.Search;

namespace PriraTor.Connectors.SharePointOnline.Client;

/// <summary>
/// The browse and search half of SharePointClient (written for the build: GetSubNodes and the connectors' search
/// providers call these, and the shipped part held only the other half): the folders and files below a folder, and
/// the files and folders of a list, or of every visible list of the web, that match a search filter.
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
    /// Finds the files and/or folders matching the filter, below the list folder the URL points at, or in every
    /// visible document library and list of the web when it points at the web; at most max_results of them.
    /// </summary>
    public List<SpNode> SearchForNodes(string url, IEnumerable<SpNodeType> include_types, ISearchFilter filter,
        int max_results)
    {
        using var client_context = GetClientContext(url, out var file_weburl);

        var types = include_types.ToList();
        var include_files = types.Contains(SpNodeType.FILE);
        var include_folders = types.Contains(SpNodeType.FOLDER);
        var results = new List<SpNode>();
        if (!include_files && !include_folders)
        {
            return results;
        }

        var conditions = new List<XElement>();
        if (filter != null && !(filter is GroupSearchFilter { Items.Count: 0 }))
        {
            conditions.Add(filter.ToCamlQuery());
        }

        if (include_files != include_folders)
        {
            conditions.Add(FileSystemObjectTypeCondition(include_files ? SpNodeType.FILE : SpNodeType.FOLDER));
        }

        var query_element = new XElement("Query");
        if (conditions.Count > 0)
        {
            query_element.Add(new XElement("Where",
                conditions.Count == 1 ? conditions[0] : new XElement("And", conditions)));
        }

        var view_xml = new XElement("View", new XAttribute("Scope", "RecursiveAll"), query_element,
            new XElement("RowLimit", max_results)).ToString(SaveOptions.DisableFormatting);

        List<List> lists;
        string folder_url = null;
        if (string.IsNullOrEmpty(file_weburl.ListRootFolder))
        {
            var visible_lists = client_context.LoadQuery(
                client_context.Web.Lists.Where(list =>
                        (list.BaseType == BaseType.DocumentLibrary || list.BaseType == BaseType.GenericList) &&
                        !list.IsApplicationList &&
                        !list.IsCatalog &&
                        !list.Hidden)
                    .IncludeWithDefaultProperties(item => item.RootFolder));
            client_context.ExecuteQuery();
            lists = visible_lists.ToList();
        }
        else
        {
            lists = new List<List> { GetListFromWebByRootFolder(client_context, file_weburl.ListRootFolder) };
            folder_url = "/" + SpHelper.UrlJoin(client_context.Web.ServerRelativeUrl, file_weburl.FileUrl).Trim('/');
        }

        foreach (var list in lists)
        {
            _logger.LogInformation($"Searching list '{list.Title}': {view_xml}");
            var items = list.GetItems(new CamlQuery { ViewXml = view_xml, FolderServerRelativeUrl = folder_url });
            client_context.Load(items);
            client_context.ExecuteQuery();

            results.AddRange(items.Select(item => GetListItemInfo(client_context, item)));
            if (results.Count >= max_results)
            {
                return results.Take(max_results).ToList();
            }
        }

        return results;
    }

    private static XElement FileSystemObjectTypeCondition(SpNodeType type)
    {
        return new XElement("Eq", new XElement("FieldRef", new XAttribute("Name", FILE_SYSTEM_OBJECT_TYPE_FIELD)),
            new XElement("Value", new XAttribute("Type", "Integer"),
                type == SpNodeType.FOLDER ? (int)FileSystemObjectType.Folder : (int)FileSystemObjectType.File));
    }
}
