/*
 * Wraps SharePoint client object model calls behind URL-based methods for browsing sites, lists,
 * folders and files, reading columns and content types, and downloading, uploading, deleting,
 * tagging and securing documents. Most public methods start with GetClientContext, which resolves
 * the URL to its owning web and returns a fresh context. The method then disposes that context,
 * except the taxonomy and people factories, which hand it to the object they return. Uploads
 * branch on list type and on whether the target exists. New versions are checked out, uploaded,
 * tagged and checked in, while new documents are also secured and deleted again if a later step
 * fails.
 */
using PriraTor.Connectors.SharePoint.Library;
using PriraTor.Connectors.SharePoint2016.Library.Workflow;
using Microsoft.Extensions.Logging;
using CheckinType = Microsoft.SharePoint.Client.CheckinType;
using File = Microsoft.SharePoint.Client.File;
using FileCreationInformation = Microsoft.SharePoint.Client.FileCreationInformation;
using ListItemCreationInformation = Microsoft.SharePoint.Client.ListItemCreationInformation;
using CheckOutType = Microsoft.SharePoint.Client.CheckOutType;
using Group = Microsoft.SharePoint.Client.Group;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.Taxonomy;
using Microsoft.SharePoint.Client.Workflow;
using Microsoft.SharePoint.Client.WorkflowServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;
using PriraTor.Connectors.Sdk.Service.Service;
using Folder = Microsoft.SharePoint.Client.Folder;

namespace PriraTor.Connectors.SharePoint2016.Library;

public partial class SharePointClient : IDisposable
{
    /// <summary>
    /// A taxonomy value starting with this prefix, compared case-insensitively, is resolved by
    /// label alone. For example "Label|Finance" becomes GetTermByLabel("Finance"), while any other
    /// value goes to GetTermByLabelAndId unchanged.
    /// </summary>
    private const string TERM_LABEL_PREFIX = "Label|";

    /// <summary>
    /// Slice size for chunked uploads: 5 × 1024 × 1024 = 5,242,880 bytes per StartUpload,
    /// ContinueUpload or FinishUpload call.
    /// </summary>
    private const int CHUNK_SIZE = 5 * 1024 * 1024; // 5MB
    /// <summary>
    /// Files of at least this many bytes use chunked upload when the server is online or reports
    /// major version 16 or higher. For example, a 12,000,000-byte file is sent as 5,242,880 +
    /// 5,242,880 + 1,514,240 bytes.
    /// </summary>
    private const int LARGE_FILE_SIZE = 10000000; // 10MB

    /// <summary>
    /// Used by every method here and passed on to WebUrl, SPColumn, SPContentType, TaxonomyClient
    /// and PeopleSearcher instances.
    /// </summary>
    private readonly ILogger _logger;
    /// <summary>
    /// Holds the configured SiteUrl, which is the starting point for every context and for the host
    /// part of node URLs.
    /// </summary>
    private readonly ConnectionSettings _connectionSettings;
    /// <summary>
    /// Builds each ClientContext. The class keeps no context of its own; each call asks the factory
    /// for a new one.
    /// </summary>
    private readonly ClientContextFactory _clientContextFactory;

    public SharePointClient(ConnectionSettings connection_settings, ILogger logger,
        ClientContextFactory client_context_factory)
    {
        // The settings and logger are checked here so later calls can dereference them without
        // further tests; the factory is stored as given.
        _connectionSettings = connection_settings ?? throw new ArgumentNullException("connection_settings");
        _logger = logger ?? throw new ArgumentNullException("logger");
        _clientContextFactory = client_context_factory;
    }

    /// <summary>
    /// This is the same URL that GetClientContext, WebUrlFromPageUrl and GetServiceHostUri parse
    /// with new Uri, so it must be absolute.
    /// </summary>
    public string SiteUrl => _connectionSettings.SiteUrl;

    /// <summary>
    /// Asks the server which web owns the page URI, then wraps that answer together with the page
    /// URI in a WebUrl. The other methods read SiteUri, ListRootFolder and FileUrl from that
    /// WebUrl.
    /// </summary>
    private WebUrl WebUrlFromPageUrl(ClientContext client_context, Uri page_uri)
    {
        _logger.LogDebug($"Getting web url from page url: {page_uri}");

        var web_url = Microsoft.SharePoint.Client.Web.WebUrlFromPageUrlDirect(client_context, page_uri);
        return new WebUrl(web_url, page_uri, _logger);
    }

    /// <summary>
    /// Each call yields a new context pointed at page_uri. Disposing it is the caller's job.
    /// </summary>
    private ClientContext CreateClientContext(Uri page_uri)
    {
        return _clientContextFactory.Create(_connectionSettings, page_uri);
    }

    /// <summary>
    /// Returns a context for the web that owns page_url, with Web already loaded, and reports the
    /// parsed URL through weburl. The caller owns the returned context and must dispose it. Every
    /// failure is rethrown wrapped, so callers only ever see a plain Exception with the cause as
    /// InnerException.
    /// </summary>
    public ClientContext GetClientContext(string page_url, out WebUrl weburl)
    {
        try
        {
            // Resolution always starts from the configured site, because WebUrlFromPageUrlDirect
            // needs a context on a web that can see the page.
            var base_uri = new Uri(_connectionSettings.SiteUrl);
            var client_context = CreateClientContext(base_uri);
            var page_uri = new Uri(page_url);
            weburl = WebUrlFromPageUrl(client_context, page_uri);

            // If site collection has a path component (e.g. '/sites/Test Site') and the web_url resolves
            // to a separate site (i.e. a subsite) then we need to get the context again but pointing to the
            // proper subsite.
            var site_path = base_uri.GetComponents(UriComponents.Path, UriFormat.SafeUnescaped) ?? string.Empty;
            var web_path = weburl.SiteUri.GetComponents(UriComponents.Path, UriFormat.SafeUnescaped) ?? string.Empty;
            if (web_path.Length > site_path.Length)
            {
                client_context = CreateClientContext(weburl.SiteUri);
            }

            // Loading Web here lets callers read client_context.Web.ServerRelativeUrl and Title
            // without a round trip of their own.
            client_context.Load(client_context.Web);
            client_context.ExecuteQuery();
            return client_context;
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
            // Errors raised by new Uri on malformed input also land here, so an invalid page_url
            // looks the same to callers as a server failure.
            throw new Exception("Get client context error - " + e.Message, e);
        }
    }

    /// <summary>
    /// Returns the text after the last '/'. For example, "Shared Documents/Reports/q1.pdf" gives
    /// "q1.pdf", "a/b/" gives an empty string, and a string with no slash comes back unchanged.
    /// </summary>
    public string ExtractFileName(string fullFileName)
    {
        var lastIndexOf = fullFileName.LastIndexOf('/');
        if (lastIndexOf > -1) return fullFileName.Substring(lastIndexOf + 1);
        return fullFileName;
    }

    /// <summary>
    /// Copies the file at document_url into target_stream and reports failure through the return
    /// value and error_message instead of throwing. The target stream is written from its current
    /// position and is neither rewound nor disposed here.
    /// </summary>
    public bool DownloadDocument(string document_url, Stream target_stream, out string error_message)
    {
        try
        {
            using (var client_context = GetClientContext(document_url, out var file_weburl))
            {
                // Builds a server-relative path with exactly one leading slash. For example,
                // "/sites/Test" and "Shared Documents/a.docx" join to "/sites/Test/Shared
                // Documents/a.docx".
                var web_path = "/" + SPHelper.UrlJoin(client_context.Web.ServerRelativeUrl, file_weburl.FileUrl)
                    .TrimStart('/');
                _logger.LogDebug("Getting file by server relative url '" + web_path + "'");
                var file = client_context.Web.GetFileByServerRelativeUrl(web_path);

                _logger.LogInformation("Opening file stream for read");
                // OpenBinaryStream only queues the request; result.Value is filled in by the
                // ExecuteQuery below, together with the file load.
                var result = file.OpenBinaryStream();

                client_context.Load(file);
                client_context.ExecuteQuery();

                using (var result_stream = result.Value)
                {
                    _logger.LogInformation("Copying file stream");
                    // Copies in 4096-byte blocks. The source stream is disposed after the copy by
                    // the enclosing using.
                    result_stream.CopyTo(target_stream, 4096);

                    error_message = null;
                    return true;
                }
            }
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
            error_message = e.Message;
            return false;
        }
    }

    public string GetFileRefFromURL(string url)
    {
        var uriFile = new Uri(HttpUtility.UrlDecode(url));
        return uriFile.LocalPath;
    }

    /// <summary>
    /// Returns the non-hidden columns for the URL's scope. A URL without a list part reads the
    /// web's AvailableFields, and a URL inside a list reads that list's Fields. Any failure is
    /// logged and yields null, so callers must check for null.
    /// </summary>
    public SPColumnCollection GetColumns(string page_url)
    {
        try
        {
            using (var client_context = GetClientContext(page_url, out var file_weburl))
            {
                var columns = new List<SPColumn>();

                IEnumerable<Field> field_collection = null;
                if (string.IsNullOrEmpty(file_weburl.ListRootFolder))
                {
                    _logger.LogDebug("Getting site columns");
                    // Only SchemaXml is requested, because SPColumn is built entirely from that
                    // XML.
                    field_collection = client_context.LoadQuery(client_context.Web.AvailableFields.Where(x => !x.Hidden)
                        .Include(x => x.SchemaXml));
                    client_context.ExecuteQuery();
                }
                else
                {
                    _logger.LogDebug("Getting list columns");
                    var document_library = GetListFromWebByRootFolder(client_context, file_weburl.ListRootFolder);

                    field_collection =
                        client_context.LoadQuery(document_library.Fields.Where(x => !x.Hidden)
                            .Include(x => x.SchemaXml));
                    client_context.ExecuteQuery();
                }

                foreach (var column in field_collection)
                {
                    // Each column's schema must parse as XML. A parse failure goes to the catch
                    // below and the whole result becomes null.
                    var col_xml = XElement.Parse(column.SchemaXml);
                    var spcolumn = new SPColumn(col_xml, _logger);
                    columns.Add(spcolumn);
                }

                return new SPColumnCollection(columns.ToArray());
            }
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
        }

        return null;
    }

    /// <summary>
    /// Looks up a single column by id in the same scope that GetColumns uses. GetById only queues
    /// the lookup, so an unknown id fails at ExecuteQuery and the method returns null.
    /// </summary>
    public SPColumn GetColumnById(string page_url, Guid column_id)
    {
        try
        {
            using (var client_context = GetClientContext(page_url, out var file_weburl))
            {
                Field col = null;

                if (string.IsNullOrEmpty(file_weburl.ListRootFolder))
                {
                    _logger.LogDebug("Getting site column: {0}", column_id);
                    col = client_context.Web.AvailableFields.GetById(column_id);
                }
                else
                {
                    _logger.LogDebug("Getting list column: {0}", column_id);
                    var document_library = GetListFromWebByRootFolder(client_context, file_weburl.ListRootFolder);
                    col = document_library.Fields.GetById(column_id);
                }

                client_context.Load(col);
                client_context.ExecuteQuery();

                _logger.LogDebug("Found column by id: " + column_id.ToString());

                var col_xml = XElement.Parse(col.SchemaXml);
                var spcolumn = new SPColumn(col_xml, _logger);

                return spcolumn;
            }
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
        }

        return null;
    }

    /// <summary>
    /// Treats doclib_name as a root folder path relative to the web of site_url. An unknown library
    /// makes GetListFromWebByRootFolder throw, so failures end in an empty string rather than null.
    /// </summary>
    public string GetDocumentLibraryID(string site_url, string doclib_name)
    {
        try
        {
            using (var client_context = GetClientContext(site_url, out WebUrl file_weburl))
            {
                var doc_lib = GetListFromWebByRootFolder(client_context, doclib_name);
                if (doc_lib != null)
                {
                    return doc_lib.Id.ToString();
                }
            }
        }
        catch (Exception e)
        {
            _logger.LogWarning("GetDocumentLibraryID: " + e.Message);
        }

        return "";
    }

    /// <summary>
    /// Reads one content type by id from the web or the list, following the same scope rule as
    /// GetColumnById. Unlike that method, it throws a wrapped exception naming the id instead of
    /// returning null.
    /// </summary>
    public SPContentType GetContentType(string page_url, string content_type_id)
    {
        try
        {
            using (var client_context = GetClientContext(page_url, out WebUrl file_weburl))
            {
                ContentType ct = null;

                if (string.IsNullOrEmpty(file_weburl.ListRootFolder))
                {
                    _logger.LogDebug("Getting site content type: {0}", content_type_id);
                    ct = client_context.Web.AvailableContentTypes.GetById(content_type_id);
                }
                else
                {
                    _logger.LogDebug("Getting list content type: {0}", content_type_id);
                    var document_library = GetListFromWebByRootFolder(client_context, file_weburl.ListRootFolder);
                    ct = document_library.ContentTypes.GetById(content_type_id);
                }

                client_context.Load(ct);
                client_context.ExecuteQuery();

                var ct_xml = XElement.Parse(ct.SchemaXml);
                var spcontenttype = new SPContentType(ct_xml, _logger);

                return spcontenttype;
            }
        }
        catch (Exception e)
        {
            throw new Exception($"Could not get content type by id '{content_type_id}'", e);
        }
    }

    /// <summary>
    /// Returns all non-hidden content types for the URL's scope, each parsed from its SchemaXml.
    /// Failures are rethrown with the page URL in the message.
    /// </summary>
    public SPContentTypeCollection GetContentTypes(string page_url)
    {
        try
        {
            using (var client_context = GetClientContext(page_url, out WebUrl file_weburl))
            {
                var cts = new List<SPContentType>();

                IEnumerable<ContentType> ct_collection = null;
                if (string.IsNullOrEmpty(file_weburl.ListRootFolder))
                {
                    _logger.LogDebug("Getting site content types");
                    ct_collection =
                        client_context.LoadQuery(client_context.Web.AvailableContentTypes.Where(x => !x.Hidden)
                            .Include(x => x.SchemaXml));
                    client_context.ExecuteQuery();
                }
                else
                {
                    _logger.LogDebug("Getting list content types");
                    var document_library = GetListFromWebByRootFolder(client_context, file_weburl.ListRootFolder);

                    ct_collection = client_context.LoadQuery(document_library.ContentTypes.Where(x => !x.Hidden)
                        .Include(x => x.SchemaXml));
                    client_context.ExecuteQuery();
                }

                foreach (var ct in ct_collection)
                {
                    var ct_xml = XElement.Parse(ct.SchemaXml);
                    var spcontenttype = new SPContentType(ct_xml, _logger);
                    cts.Add(spcontenttype);
                }

                return new SPContentTypeCollection(cts.ToArray());
            }
        }
        catch (Exception e)
        {
            throw new Exception(("Could not get content types, URL = '" + page_url + "'"), e);
        }
    }

    /// <summary>
    /// Requires a URL that points into a list. A site-only URL throws here, and lookup failures
    /// propagate unwrapped.
    /// </summary>
    public SPList DocumentLibraryFromURL(string page_url)
    {
        WebUrl file_weburl = null;
        using (ClientContext client_context = GetClientContext(page_url, out file_weburl))
        {
            if (string.IsNullOrEmpty(file_weburl.ListRootFolder))
            {
                throw new Exception("Page URL has no list folder component: " + page_url);
            }

            _logger.LogDebug("Getting library by root folder - " + file_weburl.ListRootFolder);
            var document_library = GetListFromWebByRootFolder(client_context, file_weburl.ListRootFolder);
            return new SPList(document_library);
        }
    }

    /// <summary>
    /// Classifies the URL by its shape. No list part gives the site, a FileUrl without an inner
    /// slash gives the list, and a last segment containing '.' gives a file; anything else is a
    /// folder. For example, "Shared Documents", "Shared Documents/Reports" and "Shared
    /// Documents/Reports/q1.pdf" map to list, folder and file.
    /// </summary>
    public SPNode GetNode(string url)
    {
        WebUrl file_weburl = null;
        using ClientContext client_context = GetClientContext(url, out file_weburl);
        if (string.IsNullOrEmpty(file_weburl.ListRootFolder))
        {
            _logger.LogDebug("Getting site info from client context");

            var site_info = GetSiteInfo(client_context, client_context.Web);
            return site_info;
        }

        // Counts the slashes left after trimming the outer ones, so "Shared Documents/" has depth
        // 0 and "Shared Documents/Reports" has depth 1.
        var path_depth = file_weburl.FileUrl.Trim('/').Count(c => c == '/');
        if (path_depth == 0)
        {
            _logger.LogDebug("Getting list by root folder '" + file_weburl.ListRootFolder + "'");
            var list = GetListFromWebByRootFolder(client_context, file_weburl.ListRootFolder);
            var list_info = GetListInfo(client_context, list);
            return list_info;
        }

        var file_web_path =
            "/" + SPHelper.UrlJoin(client_context.Web.ServerRelativeUrl, file_weburl.FileUrl).TrimStart('/');

        var is_file = file_web_path.Split('/').Last().Contains('.');
        if (is_file)
        {
            _logger.LogInformation("Getting file info by server relative url '" + file_web_path + "'");

            var file = client_context.Web.GetFileByServerRelativeUrl(file_web_path);
            // Loads only the four item values that GetListItemInfo reads, which keeps the response
            // small.
            client_context.Load(file,
                f => f.ListItemAllFields["Id"],
                f => f.ListItemAllFields["DisplayName"],
                f => f.ListItemAllFields["FileRef"],
                f => f.ListItemAllFields.FileSystemObjectType
            );
            client_context.ExecuteQuery();

            var file_info = GetListItemInfo(client_context, file.ListItemAllFields);
            return file_info;
        }
        else
        {
            _logger.LogInformation("Getting folder info by server relative url '" + file_web_path + "'");

            var folder = client_context.Web.GetFolderByServerRelativeUrl(file_web_path);
            // Uses the same field set as the file branch, because GetListItemInfo handles files
            // and folders alike.
            client_context.Load(folder,
                f => f.ListItemAllFields["Id"],
                f => f.ListItemAllFields["DisplayName"],
                f => f.ListItemAllFields["FileRef"],
                f => f.ListItemAllFields.FileSystemObjectType
            );
            client_context.ExecuteQuery();

            var folder_info = GetListItemInfo(client_context, folder.ListItemAllFields);
            return folder_info;
        }
    }

    /// <summary>
    /// Runs the blocking GetSubNodes on the thread pool. The token passed to Task.Run only stops a
    /// task that has not yet started; after that, GetSubNodes checks it between stages.
    /// </summary>
    public Task GetSubNodesAsync(string url, IEnumerable<SPNodeType> include_types,
        SPObservableCollection<SPNode> observable_node_collection, CancellationToken cancellation_token = default)
    {
        return Task.Run(() => GetSubNodes(url, include_types, observable_node_collection, cancellation_token),
            cancellation_token);
    }

    /// <summary>
    /// Appends child nodes of url to the observable collection instead of returning them. At a web
    /// root it adds lists and/or subsites; inside a list it delegates to GetSubFolders. Nodes from
    /// one stage are added before the next stage's request starts.
    /// </summary>
    public void GetSubNodes(string url, IEnumerable<SPNodeType> include_types,
        SPObservableCollection<SPNode> observable_node_collection, CancellationToken cancellation_token = default)
    {
        using ClientContext client_context = GetClientContext(url, out WebUrl file_weburl);
        // An empty FileUrl means the URL is the web itself. A library URL such as "Shared
        // Documents" is not root, so it takes the folder and file branch.
        var is_root = string.IsNullOrEmpty(file_weburl.FileUrl);

        if (is_root && include_types.Any(t => t == SPNodeType.DOCUMENTLIBRARY || t == SPNodeType.GENERICLIST))
        {
            cancellation_token.ThrowIfCancellationRequested();

            // Only DOCUMENTLIBRARY and GENERICLIST have a list base type. Any other requested type
            // is skipped by the switch.
            var base_types = new List<BaseType>();
            foreach (var type in include_types)
            {
                switch (type)
                {
                    case SPNodeType.DOCUMENTLIBRARY:
                        base_types.Add(BaseType.DocumentLibrary);
                        break;
                    case SPNodeType.GENERICLIST:
                        base_types.Add(BaseType.GenericList);
                        break;
                }
            }

            GetLists(client_context, observable_node_collection, base_types);
        }

        if (is_root && include_types.Any(t => t == SPNodeType.SITE))
        {
            cancellation_token.ThrowIfCancellationRequested();

            GetSubSites(client_context, observable_node_collection);
        }

        if (!is_root && include_types.Any(t => t == SPNodeType.FOLDER || t == SPNodeType.FILE))
        {
            cancellation_token.ThrowIfCancellationRequested();

            // The boolean tells GetSubFolders whether files are wanted in addition to folders.
            GetSubFolders(client_context, file_weburl, include_types.Any(t => t == SPNodeType.FILE),
                observable_node_collection, cancellation_token);
        }
    }

    /// <summary>
    /// Collects the named field and the ID of every item in the list as strings. list_items_out is
    /// created before the try, so on failure the caller gets whatever items were added before the
    /// error. A field name missing from an item's FieldValues throws and makes the method return
    /// false.
    /// </summary>
    public bool GetFieldValuesFromList(string site_url, Guid list_id, string field_name,
        out List<FieldListItem> list_items_out)
    {
        list_items_out = new List<FieldListItem>();

        try
        {
            using (ClientContext client_context = GetClientContext(site_url, out WebUrl file_weburl))
            {
                List list = client_context.Web.Lists.GetById(list_id);
                // The list is loaded in its own round trip before its items are queried.
                client_context.Load(list);
                client_context.ExecuteQuery();

                // CreateAllItemsQuery applies no filter, so every item is loaded in a single
                // request.
                CamlQuery query = CamlQuery.CreateAllItemsQuery();
                ListItemCollection items = list.GetItems(query);
                client_context.Load(items);
                client_context.ExecuteQuery();


                foreach (ListItem item in items)
                {
                    var itemListItem = new FieldListItem();
                    // The null-conditional operator keeps a field present but empty as a null Name
                    // instead of throwing.
                    itemListItem.Name = item.FieldValues[field_name]?.ToString();
                    itemListItem.Id = item.FieldValues["ID"]?.ToString();
                    list_items_out.Add(itemListItem);
                }
            }

            return true;
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
            return false;
        }
    }

    /// <summary>
    /// Existence is inferred from whether loading the folder succeeds. Any failure, including a
    /// connection error, yields false.
    /// </summary>
    public bool DocumentFolderExists(string url)
    {
        try
        {
            using (var client_context = GetClientContext(url, out WebUrl file_weburl))
            {
                // Same path rule as DownloadDocument: join the web path and FileUrl, then force a
                // single leading slash.
                var dir = SPHelper.UrlJoin(client_context.Web.ServerRelativeUrl, file_weburl.FileUrl);

                dir = dir.Trim('/');
                var folder = client_context.Web.GetFolderByServerRelativeUrl("/" + dir);
                client_context.Load(folder);

                client_context.ExecuteQuery(); // error here when doesn't exists
                return true;
            }
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());

            return false;
        }
    }


    /// <summary>
    /// Returns true only when the URL has a list part and that list is found among visible document
    /// libraries and generic lists. A site-only URL returns false without querying lists.
    /// </summary>
    public bool DocumentLibraryExists(string url)
    {
        try
        {
            using (var client_context = GetClientContext(url, out WebUrl file_weburl))
            {
                if (!string.IsNullOrEmpty(file_weburl.ListRootFolder))
                {
                    var document_library = GetListFromWebByRootFolder(client_context, file_weburl.ListRootFolder);
                    return (document_library != null);
                }
            }
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
        }

        return false;
    }

    /// <summary>
    /// Parses page_url against a context on the configured site only. Unlike GetClientContext, it
    /// never switches to a subsite context, and it disposes the context before returning.
    /// </summary>
    public WebUrl WebUrlFromPageUrl(string page_url)
    {
        var base_uri = new Uri(_connectionSettings.SiteUrl);

        using (var client_context = CreateClientContext(base_uri))
        {
            return WebUrlFromPageUrl(client_context, new Uri(page_url));
        }
    }

    /// <summary>
    /// On success, the returned TaxonomyClient takes the context and must be disposed by the
    /// caller. The context is disposed here only when creation throws.
    /// </summary>
    public TaxonomyClient CreateTaxonomyClient(string url, Guid term_store_id, Guid term_set_id)
    {
        var client_context = GetClientContext(url, out WebUrl file_weburl);
        try
        {
            return TaxonomyClient.Create(_logger, client_context, term_store_id, term_set_id);
        }
        catch
        {
            client_context.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Same ownership rule as CreateTaxonomyClient. The searcher keeps the context, and it is
    /// disposed here only if construction or the property setters throw.
    /// </summary>
    public PeopleSearcher CreatePeopleSearcher(string site_url, bool include_users, bool include_groups,
        string parent_group)
    {
        WebUrl file_weburl = null;
        var client_context = GetClientContext(site_url, out file_weburl);
        try
        {
            return new PeopleSearcher(client_context, _logger)
            {
                IncludeUsers = include_users, IncludeGroups = include_groups, ParentGroup = parent_group,
            };
        }
        catch
        {
            client_context.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Builds a SITE node from Web properties that are already loaded. The URL is the configured
    /// host plus the web's server-relative path.
    /// </summary>
    private SPNode GetSiteInfo(ClientContext client_context, Microsoft.SharePoint.Client.Web web)
    {
        var site_info = new SPNode()
        {
            ID = web.Id.ToString(), Name = web.Title, ServerRelativeUrl = web.ServerRelativeUrl,
            URL = GetNodeUrl(client_context, web.ServerRelativeUrl), Type = SPNodeType.SITE,
        };
        return site_info;
    }

    private void GetSubSites(ClientContext client_context, SPObservableCollection<SPNode> site_nodes)
    {
        // Returns only the subwebs the signed-in account can access. The empty SubwebQuery applies
        // no further filter.
        WebCollection sub_webs = client_context.Web.GetSubwebsForCurrentUser(new SubwebQuery());
        client_context.Load(sub_webs);
        client_context.ExecuteQuery();

        if (sub_webs != null)
        {
            site_nodes.AddRange(sub_webs.Select(web => GetSiteInfo(client_context, web)));
        }
    }

    /// <summary>
    /// Maps a list to a node. RootFolder must already be loaded, which both list queries in this
    /// class ensure. Lists that are neither generic lists nor document libraries throw.
    /// </summary>
    private SPNode GetListInfo(ClientContext client_context, List list)
    {
        var list_info = new SPNode();
        list_info.ID = list.Id.ToString();
        list_info.Name = list.Title;
        list_info.ServerRelativeUrl = list.RootFolder.ServerRelativeUrl;
        list_info.URL = GetNodeUrl(client_context, list_info.ServerRelativeUrl);
        switch (list.BaseType)
        {
            case BaseType.GenericList:
                list_info.Type = SPNodeType.GENERICLIST;
                break;
            case BaseType.DocumentLibrary:
                list_info.Type = SPNodeType.DOCUMENTLIBRARY;
                break;
            default:
                throw new Exception($"List type '{list.BaseType}' is not supported");
        }

        return list_info;
    }

    /// <summary>
    /// Filters on the server to visible, non-catalog, non-application lists of the two supported
    /// base types. It then filters on the client to list_types, so an empty list_types adds
    /// nothing.
    /// </summary>
    private void GetLists(ClientContext client_context, SPObservableCollection<SPNode> list_nodes,
        IEnumerable<BaseType> list_types)
    {
        IEnumerable<List> list_col = client_context.LoadQuery(
            client_context.Web.Lists.Where(list =>
                    (list.BaseType == BaseType.DocumentLibrary || list.BaseType == BaseType.GenericList) &&
                    !list.IsApplicationList &&
                    !list.IsCatalog &&
                    !list.Hidden)
                .IncludeWithDefaultProperties(item => item.RootFolder));
        client_context.ExecuteQuery();

        if (list_col != null)
        {
            list_nodes.AddRange(list_col.Where(list => list_types.Contains(list.BaseType)).Select(list =>
                GetListInfo(client_context, list))
            );
        }
    }

    /// <summary>
    /// Expects Id, DisplayName, FileRef and FileSystemObjectType to be loaded. Object types other
    /// than file and folder leave Type at its default.
    /// </summary>
    private SPNode GetListItemInfo(ClientContext client_context, ListItem list_item)
    {
        var info = new SPNode();
        info.ID = list_item.Id.ToString();
        info.Name = list_item.DisplayName;
        info.ServerRelativeUrl = list_item["FileRef"].ToString();
        info.URL = GetNodeUrl(client_context, info.ServerRelativeUrl);

        switch (list_item.FileSystemObjectType)
        {
            case FileSystemObjectType.File:
                info.Type = SPNodeType.FILE;
                break;
            case FileSystemObjectType.Folder:
                info.Type = SPNodeType.FOLDER;
                break;
        }

        return info;
    }

    private string GetServiceHostUri()
    {
        try
        {
            var uri = new Uri(_connectionSettings.SiteUrl.TrimEnd('/'));
            var abs_uri = uri.AbsoluteUri;
            var uri_prefix_paq = abs_uri.Substring(0, abs_uri.Length - uri.PathAndQuery.Length);
            return uri_prefix_paq;
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
        }

        return _connectionSettings.SiteUrl;
    }

    private string GetNodeUrl(ClientContext client_context, string relative_path)
    {
        var host_uri = GetServiceHostUri();
        return SPHelper.UrlJoin(host_uri, relative_path);
    }

    /// <summary>
    /// Finds a visible document library or generic list by its root folder path, compared without
    /// regard to case. It never returns null: no match makes First throw, and that error is
    /// rethrown naming the folder. Each call costs a round trip that loads every qualifying list.
    /// </summary>
    private List GetListFromWebByRootFolder(ClientContext client_context, string root_folder_url)
    {
        try
        {
            var web_url = client_context.Web.ServerRelativeUrl.TrimEnd('/');
            // Example: web "/sites/Test" and root folder "/Shared Documents/" give
            // "/sites/Test/Shared Documents". On a root web, "/" trims to an empty string, which
            // gives "/Shared Documents".
            var list_server_relative_url = web_url + "/" + root_folder_url.Trim('/');

            var list_collection = client_context.LoadQuery(
                client_context.Web.Lists.Where(list =>
                        (list.BaseType == BaseType.DocumentLibrary || list.BaseType == BaseType.GenericList) &&
                        !list.IsApplicationList &&
                        !list.IsCatalog &&
                        !list.Hidden)
                    .IncludeWithDefaultProperties(item => item.RootFolder));
            client_context.ExecuteQuery();

            _logger.LogInformation("Searching for list: " + list_server_relative_url);

            return list_collection.First(list => list.RootFolder.ServerRelativeUrl.Equals(list_server_relative_url,
                StringComparison.CurrentCultureIgnoreCase));
        }
        catch (Exception e)
        {
            throw new Exception($"Unable to find list with root folder: {root_folder_url}", e);
        }
    }

    /// <summary>
    /// Creates one folder item whose parent must already exist. The path is URL-decoded and split
    /// at its last '/', so "Shared Documents/Projects/Alpha" creates "Alpha" inside "Shared
    /// Documents/Projects". A path with no '/' makes Substring throw, and that error is rethrown as
    /// a folder-creation error.
    /// </summary>
    private ListItem CreateFolderItem(ClientContext client_context, List document_library, string folder_path,
        ContentType content_type)
    {
        try
        {
            folder_path = HttpUtility.UrlDecode(folder_path).Trim('/');
            var parent_dir = folder_path.Substring(0, folder_path.LastIndexOf('/'));

            // Join root relative Url with folder path
            parent_dir = PriraTor.Connectors.SharePoint.Library.SPHelper.UrlJoin(client_context.Web.ServerRelativeUrl,
                parent_dir);
            parent_dir = parent_dir.Trim('/');

            // Loading the parent both confirms it exists and supplies its canonical
            // ServerRelativeUrl for FolderUrl.
            var folder = client_context.Web.GetFolderByServerRelativeUrl("/" + parent_dir);
            client_context.Load(folder);
            client_context.ExecuteQuery();

            var item_create_info = new ListItemCreationInformation();
            item_create_info.UnderlyingObjectType = FileSystemObjectType.Folder;
            item_create_info.LeafName = "/" + ExtractFileName(folder_path);
            item_create_info.FolderUrl = folder.ServerRelativeUrl;

            var folder_item = document_library.AddItem(item_create_info);
            folder_item["Title"] = ExtractFileName(folder_path);
            // A supplied content type turns the new folder into an item of that type;
            // CreateDocumentSet relies on this.
            if (content_type != null) folder_item["ContentTypeId"] = content_type.Id;
            folder_item.Update();

            client_context.ExecuteQuery();
            return folder_item;
        }
        catch (Exception e)
        {
            throw new Exception("Unable to create folder - " + e.Message, e);
        }
    }

    /// <summary>
    /// Creates every missing folder along FileUrl from the top down, so each parent exists before
    /// CreateFolderItem needs it. The first segment is the library root and is never created. For
    /// example, "Shared Documents/A/B" checks "Shared Documents/A" and then "Shared Documents/A/B".
    /// The method returns true or throws.
    /// </summary>
    public bool CreateFolders(string folder_url)
    {
        using (var client_context = GetClientContext(folder_url, out WebUrl file_weburl))
        {
            // Separate all the sub-folders
            var dirs = file_weburl.FileUrl.Trim('/').Split('/');

            var document_library = GetListFromWebByRootFolder(client_context, file_weburl.ListRootFolder);

            string dir_path = dirs[0];
            for (var i = 1; i < dirs.Length; i++)
            {
                dir_path = $"{dir_path}/{dirs[i]}";

                // First check if the sub-folder exists
                var folder_exists = false;
                try
                {
                    var new_dir = PriraTor.Connectors.SharePoint.Library.SPHelper.UrlJoin(
                        client_context.Web.ServerRelativeUrl, dir_path);
                    new_dir = new_dir.Trim('/');
                    var folder = client_context.Web.GetFolderByServerRelativeUrl("/" + new_dir);
                    client_context.Load(folder);
                    // Any failure here, not only "not found", counts as a missing folder and leads
                    // to a create attempt.
                    client_context.ExecuteQuery(); // error here when doesn't exists.  Swallow error
                    folder_exists = true;
                }
                catch
                {
                }

                if (!folder_exists) CreateFolderItem(client_context, document_library, dir_path, null);
            }
        }

        return true;
    }

    /// <summary>
    /// Queues the check-out and a reload of CheckOutType, then sends both in one round trip.
    /// file_info.IsCheckedOut is then set from the server's answer rather than assumed.
    /// </summary>
    private bool CheckOutDocument(ClientContext client_context, SPFile file_info, out string error_message)
    {
        try
        {
            _logger.LogDebug("Getting file by server relative url '" + file_info.ServerRelativeUrl + "'");
            var file = client_context.Web.GetFileByServerRelativeUrl(file_info.ServerRelativeUrl);
            _logger.LogDebug("Checking out file");
            file.CheckOut();

            client_context.Load(file, f => f.CheckOutType);
            client_context.ExecuteQuery();

            file_info.IsCheckedOut = (file.CheckOutType != CheckOutType.None);
            error_message = null;
            return true;
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
            error_message = e.Message;
            return false;
        }
    }

    /// <summary>
    /// Performs a major-version check-in with the given comment and refreshes IsCheckedOut from the
    /// server in the same round trip.
    /// </summary>
    private bool CheckInDocument(ClientContext client_context, SPFile file_info, string comment, out string error_message)
    {
        try
        {
            _logger.LogDebug("Getting file by server relative url '" + file_info.ServerRelativeUrl + "'");
            var file = client_context.Web.GetFileByServerRelativeUrl(file_info.ServerRelativeUrl);

            client_context.Load(file);

            _logger.LogDebug("Checking-in file as major version");
            file.CheckIn(comment, CheckinType.MajorCheckIn);

            client_context.Load(file, f => f.CheckOutType);
            client_context.ExecuteQuery();

            file_info.IsCheckedOut = (file.CheckOutType != CheckOutType.None);
            error_message = null;
            return true;
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
            error_message = e.Message;
            return false;
        }
    }

    /// <summary>
    /// Opens a context for the document and delegates. The outer catch also covers failures while
    /// the context is being resolved.
    /// </summary>
    public bool DeleteDocument(string document_url, out string error_message)
    {
        try
        {
            using (var client_context = GetClientContext(document_url, out WebUrl file_weburl))
            {
                return DeleteDocument(client_context, file_weburl, out error_message);
            }
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
            error_message = e.Message;
            return false;
        }
    }

    /// <summary>
    /// The delete is queued with the file load and sent in a single ExecuteQuery. A missing file
    /// therefore surfaces there and is returned as false with the server message.
    /// </summary>
    private bool DeleteDocument(ClientContext client_context, WebUrl file_web_url, out string error_message)
    {
        try
        {
            var web_path =
                PriraTor.Connectors.SharePoint.Library.SPHelper.UrlJoin(client_context.Web.ServerRelativeUrl,
                    file_web_url.FileUrl);
            web_path = "/" + web_path.Trim('/');

            _logger.LogDebug("Getting file by server relative url '" + web_path + "'");
            var file = client_context.Web.GetFileByServerRelativeUrl(web_path);
            client_context.Load(file);

            _logger.LogInformation("Deleting file '" + web_path + "'");
            file.DeleteObject();

            client_context.ExecuteQuery();

            error_message = null;
            return true;
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
            error_message = e.Message;
            return false;
        }
    }

    /// <summary>
    /// Loads the file and its list item and maps them to SPFile. Failures are not caught, so
    /// callers decide which errors mean "absent". list_id is copied from the caller rather than
    /// read from the server.
    /// </summary>
    private SPFile GetDocumentInfo(ClientContext client_context, Guid list_id, WebUrl file_web_url)
    {
        var web_path =
            PriraTor.Connectors.SharePoint.Library.SPHelper.UrlJoin(client_context.Web.ServerRelativeUrl,
                file_web_url.FileUrl);
        web_path = "/" + web_path.Trim('/');

        _logger.LogDebug("Getting file by server relative url '" + web_path + "'");
        var file = client_context.Web.GetFileByServerRelativeUrl(web_path);
        client_context.Load(file);
        // The item must be loaded separately because Id and UniqueId come from the list item, not
        // the file.
        client_context.Load(file.ListItemAllFields);

        client_context.ExecuteQuery();

        return new SPFile
        {
            ListId = list_id,
            Id = file.ListItemAllFields.Id,
            UniqueId = (Guid)file.ListItemAllFields["UniqueId"],
            Title = file.Title,
            FileName = file.Name,
            ServerRelativeUrl = file.ServerRelativeUrl,
            Url = PriraTor.Connectors.SharePoint.Library.SPHelper.UrlJoin(client_context.Url, file_web_url.FileUrl),
            IsCheckedOut = (file.CheckOutType != CheckOutType.None)
        };
    }

    /// <summary>
    /// Turns any exception, including context resolution errors, into false with a null
    /// document_info.
    /// </summary>
    public bool TryGetDocumentInfo(Guid list_id, string document_url, out SPFile document_info)
    {
        try
        {
            using (var client_context = GetClientContext(document_url, out WebUrl file_weburl))
            {
                document_info = GetDocumentInfo(client_context, list_id, file_weburl);
                return true;
            }
        }
        catch
        {
            document_info = null;
            return false;
        }
    }

    /// <summary>
    /// Returns false only for a server-side FileNotFoundException. Every other exception
    /// propagates, so a connection or permission error is not mistaken for a missing file.
    /// </summary>
    private bool TryGetDocumentInfo(ClientContext client_context, Guid list_id, WebUrl file_web_url,
        out SPFile file_info)
    {
        try
        {
            file_info = GetDocumentInfo(client_context, list_id, file_web_url);
            return true;
        }
        catch (Microsoft.SharePoint.Client.ServerException e)
            when (e.ServerErrorTypeName == "System.IO.FileNotFoundException")
        {
            file_info = null;
            return false;
        }
    }

    /// <summary>
    /// Creates a folder item with the named list content type, matched by exact name, then
    /// optionally applies metadata. It returns false only when the metadata update fails; lookup or
    /// creation failures throw.
    /// </summary>
    public bool CreateDocumentSet(string document_set_url, string content_type,
        IEnumerable<MetadataField> metadata_fields = null)
    {
        WebUrl file_weburl = null;
        using (ClientContext client_context = GetClientContext(document_set_url, out file_weburl))
        {
            var list = GetListFromWebByRootFolder(client_context, file_weburl.ListRootFolder);

            var content_types = client_context.LoadQuery(list.ContentTypes.Where(c =>
                c.Name == content_type));
            client_context.ExecuteQuery();

            var target_content_type = content_types.FirstOrDefault();
            if (target_content_type == null) throw new Exception("Content Type '" + content_type + "' could not be found");

            var folder_item = CreateFolderItem(client_context, list, file_weburl.FileUrl, target_content_type);

            if (metadata_fields != null)
            {
                _logger.LogInformation("Updating document set metadata");
                // The content type name is passed again, so UpdateListItemMetadata looks it up
                // once more and sets ContentTypeId on the item before writing fields.
                if (!UpdateListItemMetadata(client_context, list, folder_item, content_type, metadata_fields,
                        out string error_message))
                {
                    _logger.LogWarning("Unable to update document set metadata: " + document_set_url);
                    error_message = "Update document metadata failed - " + error_message;
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Chooses the upload path from the target list's base type. A generic list stores the file as
    /// an attachment on a new item, so is_existing_document stays false there. All three outputs
    /// are reset first, so every return path leaves them defined.
    /// </summary>
    public bool UploadDocument(string file_path, string destination_uri, UploadDocumentOptions options,
        DocumentUploadMethods upload_method, out SPFile document_info, out bool is_existing_document,
        out string error_message)
    {
        is_existing_document = false;
        document_info = null;
        error_message = null;

        try
        {
            using (var client_context = GetClientContext(destination_uri, out WebUrl file_weburl))
            {
                try
                {
                    _logger.LogDebug("Getting library by root folder '" + file_weburl.ListRootFolder + "'");
                    var document_library = GetListFromWebByRootFolder(client_context, file_weburl.ListRootFolder);
                    switch (document_library.BaseType)
                    {
                        case BaseType.GenericList:
                            return CreateListItem(client_context, document_library, file_path, options, out document_info,
                                out error_message);
                        case BaseType.DocumentLibrary:
                            return UploadDocument(client_context, file_path, file_weburl,
                                document_library.Id, options, upload_method, out document_info, out is_existing_document,
                                out error_message);
                        default:
                            _logger.LogWarning($"List type '{document_library.BaseType}' is not supported");
                            error_message = $"List type '{document_library.BaseType}' is not supported";
                            return false;
                    }
                }
                catch (Exception e)
                {
                    _logger.LogWarning(e, e.ToString());
                    error_message = "Get document library failed - " + e.Message;
                    return false;
                }
            }
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
            error_message = e.Message;
            return false;
        }
    }

    /// <summary>
    /// Decides between a new version and a new document. With ReplaceDocument, an existing file is
    /// deleted first and then uploaded as if it had never existed. In every other case an existing
    /// file receives a new version.
    /// </summary>
    private bool UploadDocument(ClientContext client_context, string file_path, WebUrl file_web_url,
        Guid library_id, UploadDocumentOptions options,
        DocumentUploadMethods upload_method, out SPFile file_info, out bool is_existing_document, out string error_message)
    {
        // Existence is decided by whether GetDocumentInfo succeeds. Only a "not found" failure
        // makes the document count as new; other failures propagate.
        is_existing_document = TryGetDocumentInfo(client_context, library_id, file_web_url, out file_info);

        if (is_existing_document)
        {
            if (upload_method == DocumentUploadMethods.ReplaceDocument)
            {
                if (DeleteDocument(client_context, file_web_url, out error_message))
                {
                    _logger.LogDebug("Disabling return value cache");

                    // The flag stays set on this context for the rest of the upload that follows
                    // the delete.
                    client_context.DisableReturnValueCache = true;
                    _logger.LogInformation("Original document removed successfully");
                    // As we've deleted the original document, treat as though it doesn't exist anymore
                    is_existing_document = false;
                }
                else
                {
                    _logger.LogWarning("Unable to delete original document at '" + file_web_url.FileUrl +
                                       "'. Aborting Replace Document.");
                    error_message = "Delete document for replace failed - " + error_message;
                    return false;
                }
            }
        }

        if (is_existing_document)
        {
            _logger.LogDebug("Document detected at Uri. Using UploadNewVersion");

            if (!UploadNewVersion(
                    client_context, file_path, file_info, file_web_url, library_id, options, out error_message))
            {
                _logger.LogWarning("Upload version failed");
                error_message = "Upload version failed - " + error_message;
                return false;
            }

            error_message = null;
            return true;
        }

        _logger.LogDebug("Folder detected at Uri. Using UploadNewDocument");

        // Reached both for a target that never existed and for one just deleted by
        // ReplaceDocument.
        if (!UploadNewDocument(client_context, file_path, file_web_url,
                library_id, options, out file_info, out error_message))
        {
            _logger.LogWarning("Upload document failed");
            error_message = "Upload document failed - " + error_message;
            return false;
        }

        error_message = null;
        return true;
    }

    /// <summary>
    /// Streams input_stream into file through one upload session identified by upload_id.
    /// StartUpload handles the first slice, ContinueUpload the middle slices and FinishUpload the
    /// last, each at the offset returned by the server. The stream must report Length, and an empty
    /// stream uploads nothing.
    /// </summary>
    private void UploadChunkedFile(ClientContext client_context, File file, Stream input_stream, int chunk_size)
    {
        long total_bytes_uploaded = 0L;
        int bytes_read_count = 0;
        int total_bytes_read = 0;

        var upload_id = Guid.NewGuid();
        // One buffer is reused for every slice. Each MemoryStream wraps it without copying, which
        // is safe only because each slice is sent by ExecuteQuery before the next Read overwrites
        // the buffer.
        var buffer = new byte[chunk_size];

        bool is_upload_work_to_do = true;
        while ((bytes_read_count = input_stream.Read(buffer, 0, chunk_size)) > 0)
        {
            using (var memory_stream = new MemoryStream(buffer, 0, bytes_read_count, false))
            {
                total_bytes_read += bytes_read_count;

                // Start upload
                if (is_upload_work_to_do)
                {
                    var bytes_uploaded = file.StartUpload(upload_id, memory_stream);
                    client_context.ExecuteQuery();

                    // The next slice starts at the offset the server reports, not at the count
                    // read locally.
                    total_bytes_uploaded = bytes_uploaded.Value;

                    // When the first slice is also the last (a file of at most chunk_size bytes),
                    // the session is closed with an empty stream, because all data already went
                    // with StartUpload.
                    if (total_bytes_read == input_stream.Length)
                    {
                        using (var reader_memory_stream = new MemoryStream())
                        {
                            file.FinishUpload(upload_id, total_bytes_uploaded, reader_memory_stream);
                            client_context.ExecuteQuery();
                        }
                    }

                    is_upload_work_to_do = false;
                }
                else
                {
                    // If we've finished reading content, finish
                    if (total_bytes_read == input_stream.Length)
                    {
                        // The last slice is sent with FinishUpload at the running offset. For a
                        // 12,000,000-byte file this happens at offset 10,485,760 with 1,514,240
                        // bytes.
                        file.FinishUpload(upload_id, total_bytes_uploaded, memory_stream);
                        client_context.ExecuteQuery();
                    }
                    else
                    {
                        var bytes_uploaded = file.ContinueUpload(upload_id, total_bytes_uploaded, memory_stream);

                        client_context.ExecuteQuery();

                        total_bytes_uploaded = bytes_uploaded.Value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uploads the whole file in one request. An existing file gets its content replaced through
    /// SaveBinary, and a missing one is created through the library's RootFolder.Files.Add. The
    /// request timeout may be raised for large files and is restored in finally on every path.
    /// </summary>
    private bool UploadFile(ClientContext client_context, string file_path, WebUrl file_web_url, out string error_message)
    {
        var orig_request_timeout = client_context.RequestTimeout;

        void AdjustRequestTimeoutForUpload(Stream stream)
        {
            // 20971520 is 20 × 1024 × 1024 bytes; larger streams get a ten-minute timeout.
            if (stream.Length > 20971520L) // 20MB
            {
                _logger.LogInformation($"Large file size detected. Setting RequestTimeout to 10 mins");
                client_context.RequestTimeout = (int)TimeSpan.FromMinutes(10).TotalMilliseconds;
            }
        }

        try
        {
            // Join root relative Url with file path
            var web_path =
                PriraTor.Connectors.SharePoint.Library.SPHelper.UrlJoin(client_context.Web.ServerRelativeUrl,
                    file_web_url.FileUrl);
            _logger.LogInformation("Opening file stream");
            using (var stream = System.IO.File.OpenRead(file_path))
            {
                File upload_file;
                // Only a server "file not found" means the file is new. Any other error goes to
                // the outer catch and fails the upload.
                try
                {
                    upload_file = client_context.Web.GetFileByServerRelativeUrl(web_path);
                    client_context.Load(upload_file);
                    client_context.ExecuteQuery();
                }
                catch (Microsoft.SharePoint.Client.ServerException e)
                    when (e.ServerErrorTypeName == "System.IO.FileNotFoundException")
                {
                    upload_file = null;
                }

                if (upload_file != null)
                {
                    _logger.LogInformation($"Uploading file stream using FileSaveBinaryInformation: Length={stream.Length}");
                    var save_binary_info = new FileSaveBinaryInformation();

                    AdjustRequestTimeoutForUpload(stream);
                    save_binary_info.ContentStream = stream;
                    upload_file.SaveBinary(save_binary_info);

                    client_context.Load(upload_file);
                    client_context.ExecuteQuery();
                }
                else
                {
                    _logger.LogInformation($"Uploading file stream using FileCreationInformation: Length={stream.Length}");
                    // The library is needed only for its RootFolder.Files collection. The
                    // server-relative Url in file_info decides the actual target folder.
                    var document_library = GetListFromWebByRootFolder(client_context, file_web_url.ListRootFolder);
                    client_context.Load(document_library);
                    client_context.ExecuteQuery();

                    var file_info = new FileCreationInformation();

                    AdjustRequestTimeoutForUpload(stream);
                    file_info.ContentStream = stream;
                    // Overwrite lets the add succeed even if a file appeared at web_path after the
                    // existence check.
                    file_info.Overwrite = true;
                    file_info.Url = web_path;

                    upload_file = document_library.RootFolder.Files.Add(file_info);

                    client_context.Load(upload_file);
                    client_context.ExecuteQuery();
                }

                _logger.LogInformation("Successfully uploaded file stream");
                error_message = null;

                return true;
            }
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
            error_message = e.Message;
            return false;
        }
        finally
        {
            client_context.RequestTimeout = orig_request_timeout;
        }
    }

    /// <summary>
    /// Chunked counterpart of UploadFile, with the same existence check and timeout handling. A
    /// missing file is first created empty and then filled, because an upload session needs an
    /// existing file. Since chunking starts at 10,000,000 bytes and the timeout rises only above
    /// 20,971,520, files between those sizes keep the original timeout.
    /// </summary>
    private bool UploadChunkedFile(ClientContext client_context, string file_path, WebUrl file_web_url, out string error_message)
    {
        var orig_request_timeout = client_context.RequestTimeout;

        void AdjustRequestTimeoutForUpload(Stream stream)
        {
            if (stream.Length > 20971520L) // 20MB
            {
                _logger.LogInformation($"Large file size detected. Setting RequestTimeout to 10 mins");
                client_context.RequestTimeout = (int)TimeSpan.FromMinutes(10).TotalMilliseconds;
            }
        }

        try
        {
            // Join root relative Url with file path
            var web_path =
                PriraTor.Connectors.SharePoint.Library.SPHelper.UrlJoin(client_context.Web.ServerRelativeUrl,
                    file_web_url.FileUrl);
            _logger.LogInformation("Opening file stream");
            using (var stream = System.IO.File.OpenRead(file_path))
            {
                File upload_file;
                try
                {
                    upload_file = client_context.Web.GetFileByServerRelativeUrl(web_path);
                    client_context.Load(upload_file);
                    client_context.ExecuteQuery();
                }
                catch (Microsoft.SharePoint.Client.ServerException e)
                    when (e.ServerErrorTypeName == "System.IO.FileNotFoundException")
                {
                    upload_file = null;
                }

                if (upload_file != null)
                {
                    _logger.LogInformation($"Uploading file stream using FileSaveBinaryInformation: Length={stream.Length}");

                    AdjustRequestTimeoutForUpload(stream);

                    // An existing file gets its content replaced slice by slice within one upload
                    // session.
                    UploadChunkedFile(client_context, upload_file, stream, CHUNK_SIZE);

                    client_context.Load(upload_file);
                    client_context.ExecuteQuery();
                }
                else
                {
                    _logger.LogInformation($"Uploading file stream using FileCreationInformation: Length={stream.Length}");
                    var document_library = GetListFromWebByRootFolder(client_context, file_web_url.ListRootFolder);
                    client_context.Load(document_library);
                    client_context.ExecuteQuery();

                    var file_info = new FileCreationInformation();
                    AdjustRequestTimeoutForUpload(stream);
                    // A zero-length file is created first so that the chunked session below has a
                    // file to write into.
                    file_info.Content = new byte[0];
                    file_info.Overwrite = true;
                    file_info.Url = web_path;

                    upload_file = document_library.RootFolder.Files.Add(file_info);

                    client_context.Load(upload_file);
                    client_context.ExecuteQuery();

                    UploadChunkedFile(client_context, upload_file, stream, CHUNK_SIZE);
                }

                _logger.LogInformation("Successfully uploaded file stream");
                error_message = null;

                return true;
            }
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
            error_message = e.Message;
            return false;
        }
        finally
        {
            client_context.RequestTimeout = orig_request_timeout;
        }
    }

    /// <summary>
    /// Optionally switches the item to a list content type found by exact name, then writes each
    /// field. Field names are encoded through SPHelper.EncodeColumnName, and taxonomy fields with a
    /// value are resolved to terms first. Content type and taxonomy lookups cost their own round
    /// trips; the remaining writes are sent by the final ExecuteQuery. Any failure returns false
    /// with the message.
    /// </summary>
    private bool UpdateListItemMetadata(ClientContext client_context, List list, ListItem list_item, string content_type_name,
        IEnumerable<MetadataField> document_fields, out string error_message)
    {
        try
        {
            ContentType target_content_type = null;

            if (!string.IsNullOrEmpty(content_type_name))
            {
                _logger.LogDebug("Getting list content type with name '" + content_type_name + "'");
                var content_types = client_context.LoadQuery(list.ContentTypes.Where(c =>
                        c.Name == content_type_name)
                    .IncludeWithDefaultProperties(c => c.Fields));
                client_context.ExecuteQuery();

                if (content_types.Count() > 0)
                {
                    target_content_type = content_types.First();
                    list_item["ContentTypeId"] = target_content_type.Id;
                    list_item.Update();
                }
                else
                    throw new Exception("Content Type '" + content_type_name + "' could not be found");
            }

            foreach (var metadata_field in document_fields)
            {
                // The encoded name is used only for plain assignment. Taxonomy lookups use
                // metadata_field.Name as given.
                var field_name = PriraTor.Connectors.SharePoint.Library.SPHelper.EncodeColumnName(metadata_field.Name);

                // A taxonomy field with an empty value skips the term lookup and is written below
                // as a plain empty string.
                if (!string.IsNullOrEmpty(metadata_field.Value))
                {
                    // NOTE - Very convoluted method of setting terms for both taxonomy multi and single
                    // field types (without having to manually parse XML!)

                    if (metadata_field.Type == "TaxonomyFieldType" || metadata_field.Type == "TaxonomyFieldTypeMulti")
                    {
                        Microsoft.SharePoint.Client.Field field = null;

                        // Without a content type, the field is searched among the web's fields;
                        // with one, among that content type's fields.
                        if (target_content_type == null)
                        {
                            _logger.LogInformation("Getting taxonomy field from web: {0}", metadata_field.Name);
                            field = client_context.Web.Fields.GetByInternalNameOrTitle(metadata_field.Name);
                        }
                        else
                        {
                            _logger.LogInformation("Getting taxonomy field from content type: {0}",
                                metadata_field.Name);
                            field = target_content_type.Fields.GetByInternalNameOrTitle(metadata_field.Name);
                        }

                        var taxonomy_field = client_context.CastTo<TaxonomyField>(field);
                        client_context.Load(taxonomy_field);
                        client_context.ExecuteQuery();

                        if (taxonomy_field == null)
                        {
                            throw new Exception("Taxonomy field could not be found: " + metadata_field.Name);
                        }

                        // Each taxonomy field gets its own TaxonomyClient for its term store and
                        // term set, disposed after the value is set.
                        using (var taxonomy_client = TaxonomyClient.Create(_logger, client_context,
                                   taxonomy_field.SspId, taxonomy_field.TermSetId))
                        {
                            if (taxonomy_field.AllowMultipleValues)
                            {
                                var terms = new Collection<Term>();
                                // Splits on semicolons that are not followed by '#'.
                                // "Label|A;Label|B" becomes two entries, while a value containing
                                // ";#" stays in one piece for GetTermByLabelAndId.
                                const string delimiter_pattern = ";(?!#)";
                                foreach (string term_info in Regex.Split(metadata_field.Value, delimiter_pattern))
                                {
                                    Term term = null;

                                    if (term_info.StartsWith(TERM_LABEL_PREFIX,
                                            StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        var label = term_info.Substring(TERM_LABEL_PREFIX.Length);
                                        term = taxonomy_client.GetTermByLabel(label);
                                    }
                                    else
                                    {
                                        term = taxonomy_client.GetTermByLabelAndId(term_info);
                                    }

                                    terms.Add(term);
                                }

                                _logger.LogInformation("Setting field '{0}' term values", metadata_field.Name);
                                // The current thread culture's LCID selects the label language
                                // used when writing the terms.
                                taxonomy_field.SetFieldValueByCollection(list_item, terms,
                                    System.Globalization.CultureInfo.CurrentCulture.LCID);

                                list_item.Update();
                            }
                            else
                            {
                                Term term = null;
                                if (metadata_field.Value.StartsWith(TERM_LABEL_PREFIX,
                                        StringComparison.CurrentCultureIgnoreCase))
                                {
                                    var label = metadata_field.Value.Substring(TERM_LABEL_PREFIX.Length);
                                    term = taxonomy_client.GetTermByLabel(label);
                                }
                                else
                                {
                                    term = taxonomy_client.GetTermByLabelAndId(metadata_field.Value);
                                }

                                _logger.LogInformation("Setting field '{0}' term value", metadata_field.Name);
                                taxonomy_field.SetFieldValueByTerm(list_item, term,
                                    System.Globalization.CultureInfo.CurrentCulture.LCID);

                                list_item.Update();
                            }
                        }

                        // Taxonomy fields are finished here and skip the plain string assignment
                        // below.
                        continue;
                    }
                }

                _logger.LogInformation(
                    $"Setting field value: Name='{metadata_field.Name}', InternalName='{field_name}', Value='{metadata_field.Value}'");
                // Non-taxonomy values are written as the raw string, and conversion is left to the
                // server.
                list_item[field_name] = metadata_field.Value;
                list_item.Update();
            }

            client_context.ExecuteQuery();
            error_message = null;
            return true;
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
            error_message = e.Message;
            return false;
        }
    }

    /// <summary>
    /// Adds a new version to an existing document. It resolves the library, then reads the
    /// document, whose absence makes the method return false, then delegates. Each stage prefixes
    /// its own text to error_message so the caller can tell where it stopped.
    /// </summary>
    public bool UploadNewVersion(string file_path, string destination_uri, UploadDocumentOptions options,
        out SPFile file_info, out string error_message)
    {
        file_info = null;
        error_message = null;

        try
        {
            using (var client_context = GetClientContext(destination_uri, out WebUrl file_web_url))
            {
                List document_library;
                try
                {
                    _logger.LogDebug("Getting library by root folder '" + file_web_url.ListRootFolder + "'");
                    document_library = GetListFromWebByRootFolder(client_context, file_web_url.ListRootFolder);
                }
                catch (Exception e)
                {
                    _logger.LogWarning(e, e.ToString());
                    error_message = "Get document library failed - " + e.Message;
                    return false;
                }

                try
                {
                    _logger.LogInformation("Getting document info by url '" + file_web_url.FileUrl + "'");
                    file_info = GetDocumentInfo(client_context, document_library.Id, file_web_url);
                }
                catch (Exception e)
                {
                    _logger.LogWarning(e, e.ToString());
                    error_message = "Get document info failed - " + e.Message;
                    return false;
                }

                return UploadNewVersion(client_context, file_path, file_info, file_web_url, document_library.Id, options,
                    out error_message);
            }
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
            error_message = e.Message;
            return false;
        }
    }

    /// <summary>
    /// Checks the document out if needed, uploads it whole or in chunks, and rewrites metadata only
    /// when a content type or fields are given. It then checks the document in with
    /// options.Comments.
    /// </summary>
    private bool UploadNewVersion(ClientContext client_context, string file_path, SPFile file_info,
        WebUrl file_web_url, Guid library_id, UploadDocumentOptions options, out string error_message)
    {
        if (!file_info.IsCheckedOut)
        {
            _logger.LogInformation("Checking out document");
            if (!CheckOutDocument(client_context, file_info, out error_message))
            {
                _logger.LogWarning("Unable to checkout document: " + file_info.Url);
                error_message = "Checkout document failed - " + error_message;
                return false;
            }
        }

        _logger.LogInformation("Uploading file");
        var length = new FileInfo(file_path).Length;

        var isOnline = client_context.IsSharePointOnline();
        // Example: 9,999,999 bytes always goes whole; 10,000,000 bytes is chunked on an online
        // server or on major version 16, but goes whole on an on-premises version 15 server.
        var usingChunking = (isOnline || client_context.ServerVersion.Major >= 16) &&
                            length >= LARGE_FILE_SIZE;

        if (!(usingChunking
                ? UploadChunkedFile(client_context, file_path, file_web_url, out error_message)
                : UploadFile(client_context, file_path, file_web_url, out error_message)))
        {
            _logger.LogWarning("Unable to upload file: " + file_info.Url);
            error_message = "Upload file failed - " + error_message;
            return false;
        }

        // With no content type and no fields, the new version keeps the metadata it already had.
        if (!string.IsNullOrEmpty(options.ContentType) || options.Fields?.Any() == true)
        {
            _logger.LogDebug("Getting file by server relative url '" + file_info.ServerRelativeUrl + "'");
            // The file is fetched again by its server-relative URL to reach its list item and
            // parent list for the metadata update.
            var file = client_context.Web.GetFileByServerRelativeUrl(file_info.ServerRelativeUrl);
            var list_item = file.ListItemAllFields;
            client_context.Load(file);
            client_context.Load(list_item);
            client_context.Load(list_item.ParentList);
            client_context.ExecuteQuery();

            _logger.LogInformation("Updating document metadata");
            if (!UpdateListItemMetadata(
                    client_context, list_item.ParentList, list_item, options.ContentType, options.Fields,
                    out error_message))
            {
                _logger.LogWarning($"Unable to update document metadata: {file_web_url}");
                error_message = "Update document metadata failed - " + error_message;
                return false;
            }
        }

        _logger.LogInformation("Checking in document");
        CheckInDocument(client_context, file_info, options.Comments, out error_message);

        error_message = null;
        return true;
    }

    /// <summary>
    /// Uploads a new file, then rereads it, checks it out, writes metadata and optional
    /// permissions, and checks it in. Once the upload has succeeded, any later failed step sets
    /// rollback_required, and the finally block deletes the uploaded file. A failed upload itself
    /// leaves nothing to delete.
    /// </summary>
    private bool UploadNewDocument(ClientContext client_context, string file_path,
        WebUrl file_web_url, Guid library_id, UploadDocumentOptions options, out SPFile file_info, out string error_message)
    {

        file_info = null;
        error_message = null;

        var rollback_required = false;
        try
        {
            _logger.LogInformation("Uploading file");
            
            var length = new FileInfo(file_path).Length;
            var isOnline = client_context.IsSharePointOnline();
            var usingChunking = (isOnline || client_context.ServerVersion.Major >= 16) &&
                                length >= LARGE_FILE_SIZE;

            if (!(usingChunking
                    ? UploadChunkedFile(client_context, file_path, file_web_url, out error_message)
                    : UploadFile(client_context, file_path, file_web_url, out error_message)))
            {
                _logger.LogWarning($"Unable to upload file: {file_web_url}");
                error_message = "Upload file failed - " + error_message;
                return false;
            }

            // Check that the file was added successfully
            _logger.LogInformation("Getting document info");
            // The reread gives the item Id, UniqueId and checkout state that the later steps need.
            file_info = GetDocumentInfo(client_context, library_id, file_web_url);
            if (file_info == null)
            {
                _logger.LogWarning($"Unable to get document info: {file_web_url}");
                error_message = $"Unable to get document info: {file_web_url}";
                rollback_required = true;
                return false;
            }

            // Metadata and permissions are written while the document is checked out, so the
            // check-in at the end publishes them together.
            if (!file_info.IsCheckedOut)
            {
                _logger.LogInformation("Checking out document");
                if (!CheckOutDocument(client_context, file_info, out error_message))
                {
                    _logger.LogWarning($"Unable to checkout document: {file_web_url}");
                    error_message = "Checkout document failed - " + error_message;
                    rollback_required = true;
                    return false;
                }
            }

            // Retrieve the file by server relative url
            _logger.LogDebug("Getting file by server relative url '" + file_info.ServerRelativeUrl + "'");
            // A fresh file handle is used so that the item and its parent list are loaded in one
            // round trip before the metadata update.
            var file = client_context.Web.GetFileByServerRelativeUrl(file_info.ServerRelativeUrl);
            var list_item = file.ListItemAllFields;
            client_context.Load(file);
            client_context.Load(list_item);
            client_context.Load(list_item.ParentList);
            client_context.ExecuteQuery();

            _logger.LogInformation("Updating document metadata");
            if (!UpdateListItemMetadata(
                    client_context, list_item.ParentList, list_item, options.ContentType, options.Fields,
                    out error_message))
            {
                _logger.LogWarning($"Unable to update document metadata: {file_web_url}");
                error_message = "Update document metadata failed - " + error_message;
                rollback_required = true;
                return false;
            }

            // Permissions are only touched when at least one entry is given. Otherwise the
            // document keeps the inherited permissions.
            if (options.Permissions != null && options.Permissions.Any())
            {
                _logger.LogInformation("Updating document security");
                if (!UpdateListItemSecurity(client_context, list_item, options.Permissions,
                        out string update_error_message))
                {
                    _logger.LogWarning($"Unable to update document permissions: {file_web_url}");
                    error_message = "Update document permissions failed - " + update_error_message;
                    rollback_required = true; // Abort, will delete document later
                    return false;
                }
            }

            // In case attached document requires checkout on library, check in by default
            if (file_info.IsCheckedOut)
            {
                _logger.LogInformation("Checking in document");
                // CheckOutDocument updated file_info.IsCheckedOut, so a document checked out above
                // is checked in here with an empty comment.
                CheckInDocument(client_context, file_info, "", out error_message);
            }
            

            error_message = null;
            return true;
        }
        finally
        {
            // Cleanup uploaded document if any failure during process
            if (rollback_required)
            {
                _logger.LogWarning("Deleting uploaded document due to previous error");
                DeleteDocument(client_context, file_web_url, out string _);
            }
        }
    }

    /// <summary>
    /// Stores the file as an attachment on a new list item. The ExecuteQuery inside
    /// UpdateListItemMetadata creates the item on the server, which has to happen before an
    /// attachment can be added. A failed metadata or permission step deletes the item again. The
    /// returned SPFile has null URLs because the attachment has no library path.
    /// </summary>
    private bool CreateListItem(ClientContext client_context, List list, string attachment_path,
        UploadDocumentOptions options,
        out SPFile list_item_info, out string error_message)
    {
        error_message = null;
        list_item_info = null;

        ListItem new_item = null;
        var rollback_required = false;
        try
        {
            _logger.LogInformation("Adding list item");
            // AddItem only queues the item; it does not exist on the server until the next
            // ExecuteQuery.
            new_item = list.AddItem(new ListItemCreationInformation());

            _logger.LogInformation("Updating list item metadata");
            if (!UpdateListItemMetadata(client_context, list, new_item, options.ContentType, options.Fields,
                    out error_message))
            {
                _logger.LogWarning($"Unable to update list item metadata: Id={new_item.Id}");
                error_message = "Update list item metadata failed - " + error_message;
                rollback_required = true;
                return false;
            }

            if (options.Permissions?.Any() == true)
            {
                _logger.LogInformation("Updating list item security");
                if (!UpdateListItemSecurity(client_context, new_item, options.Permissions, out string update_error_message))
                {
                    _logger.LogWarning($"Unable to update list item permissions: Id={new_item.Id}");
                    error_message = "Update list item permissions failed - " + update_error_message;
                    rollback_required = true;
                    return false;
                }
            }

            _logger.LogInformation("Opening file stream '" + attachment_path + "'");
            // The stream stays open only while the attachment request is built and sent.
            using (var stream = new FileStream(attachment_path, FileMode.Open, FileAccess.Read))
            {
                var attachment_info = new AttachmentCreationInformation();
                // The attachment keeps the local file's name, without its directory.
                attachment_info.FileName = Path.GetFileName(attachment_path);
                attachment_info.ContentStream = stream;

                _logger.LogInformation($"Adding attachment file '{attachment_info.FileName}', Size = {stream.Length} bytes");
                var attachment = new_item.AttachmentFiles.Add(attachment_info);
                client_context.Load(attachment);
                client_context.ExecuteQuery();

                _logger.LogInformation($"List Item Id = {new_item.Id}");

                list_item_info = new SPFile
                {
                    ListId = list.Id,
                    Id = new_item.Id,
                    FileName = attachment.FileName,
                    Title = (string)new_item["Title"],
                    ServerRelativeUrl = null,
                    Url = null
                };

                return true;
            }
        }
        finally
        {
            if (rollback_required)
            {
                try
                {
                    // Errors during this cleanup delete are logged at debug level and swallowed,
                    // so the caller still sees the original error.
                    _logger.LogWarning("Deleting list item due to previous error");
                    new_item.DeleteObject();
                    client_context.ExecuteQuery();
                }
                catch (Exception e)
                {
                    _logger.LogDebug(e, e.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Lists the list's classic workflow associations that are enabled and allow manual start,
    /// loading only name, id and description. ToArray runs the projection while the context is
    /// still open; a deferred Select would run after the using block disposes it.
    /// </summary>
    public IEnumerable<SPWorkflowAssociation> GetListWorkflowAssociations(string page_url)
    {
        WebUrl file_weburl = null;
        using (ClientContext client_context = GetClientContext(page_url, out file_weburl))
        {
            var list = GetListFromWebByRootFolder(client_context, file_weburl.ListRootFolder);

            IEnumerable<WorkflowAssociation> list_workflow_association_collection = client_context.LoadQuery(
                list.WorkflowAssociations
                    .Where(workflow => workflow.Enabled && workflow.AllowManual)
                    .Include(workflow => workflow.Name,
                        workflow => workflow.Id,
                        workflow => workflow.Description
                    ));

            // RootFolder was loaded by GetListFromWebByRootFolder, so this log line needs no extra
            // request.
            _logger.LogInformation("Getting workflow templates for list: " + list.RootFolder.ServerRelativeUrl);

            client_context.ExecuteQuery();

            _logger.LogInformation("Parsing list workflow associations");

            return list_workflow_association_collection.Select(workflow_association =>
                    new SPWorkflowAssociation(workflow_association))
                .ToArray();
        }
    }

    /// <summary>
    /// Starts a workflow subscription, matched by name without regard to case, on the item
    /// document_info.Id. document_info.Url must point into the list. Success returns true; any
    /// failure returns false with the exception message.
    /// </summary>
    public bool StartSP2013Workflow(SPFile document_info, WorkflowAssociationTypes association_type,
        string association_name, string content_type_name,
        Dictionary<string, object> initiation_parameters, out string error_message)
    {
        var errored_out_gracefully = false;
        error_message = "";
        try
        {
            WebUrl file_weburl = null;
            using (ClientContext client_context = GetClientContext(document_info.Url, out file_weburl))
            {
                var list = GetListFromWebByRootFolder(client_context, file_weburl.ListRootFolder);

                _logger.LogInformation("Loading WorkflowServicesManager");

                WorkflowServicesManager workflow_services_manager =
                    new WorkflowServicesManager(client_context, client_context.Web);

                WorkflowSubscriptionService workflow_subscription_service =
                    workflow_services_manager.GetWorkflowSubscriptionService();

                WorkflowSubscriptionCollection subscriptions = null;
                switch (association_type)
                {
                    case WorkflowAssociationTypes.List:
                        _logger.LogInformation("Getting workflow subscriptions for list: " + file_weburl.ListRootFolder);
                        subscriptions = workflow_subscription_service.EnumerateSubscriptionsByList(list.Id);
                        client_context.Load(subscriptions);
                        client_context.ExecuteQuery();
                        break;
                    case WorkflowAssociationTypes.ContentType:
                        _logger.LogInformation("Getting content type: " + content_type_name);
                        // The content type is matched by name, ignoring case, among the list's
                        // visible content types, and an unknown name throws.
                        var content_types = client_context.LoadQuery(list.ContentTypes.Where(type => !type.Hidden));
                        client_context.ExecuteQuery();
                        var content_type =
                            content_types.FirstOrDefault(type => string.Equals(type.Name, content_type_name,
                                StringComparison.CurrentCultureIgnoreCase));
                        if (content_type == null)
                        {
                            throw new Exception($"Content type '{content_type_name}' does not exist");
                        }
                        _logger.LogInformation("Getting workflow assocations for content type: " + content_type_name);
                        subscriptions = workflow_subscription_service.EnumerateSubscriptionsByList(list.Id);
                        client_context.Load(subscriptions);
                        client_context.ExecuteQuery();
                        break;
                }

                // Matches the workflow by name without regard to case, and the first match wins if
                // names repeat.
                var subscription = subscriptions.FirstOrDefault(workflow =>
                    string.Equals(workflow.Name, association_name, StringComparison.CurrentCultureIgnoreCase));
                if (subscription == null)
                {
                    throw new Exception($"Unable to find workflow subscription '{association_name}'");
                }

                _logger.LogInformation("Loading WorkflowInstanceService");

                WorkflowInstanceService workflow_instance_service = workflow_services_manager.GetWorkflowInstanceService();

                // The instance service is loaded before use, so the start request is sent on an
                // initialized object.
                client_context.Load(workflow_instance_service);
                client_context.ExecuteQuery();

                _logger.LogInformation("Starting SharePoint 2013 Workflow: {0}", subscription.Name);
                // initiation_parameters are passed to the workflow as given, and the start is sent
                // by the ExecuteQuery that follows.
                workflow_instance_service.StartWorkflowOnListItem(subscription, document_info.Id, initiation_parameters);
                client_context.ExecuteQuery();
            }

            errored_out_gracefully = true;
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
            error_message = e.Message;
            errored_out_gracefully = false;
        }

        return errored_out_gracefully;
    }

    /// <summary>
    /// Replaces inherited permissions on the item with the given principal and role pairs. Role
    /// inheritance is broken without copying the current assignments, and that change reaches the
    /// server with the first ExecuteQuery. A later failure therefore leaves the item with
    /// inheritance already broken, which is why both callers delete the item on failure.
    /// </summary>
    private bool UpdateListItemSecurity(ClientContext client_context, ListItem list_item,
        IEnumerable<DocumentPermission> document_permissions, out string error_message)
    {
        try
        {
            _logger.LogInformation("Removing inherited permissions from document");
            list_item.BreakRoleInheritance(false, false);

            _logger.LogInformation("Getting groups and role definitions for web: " + client_context.Web.Title);
            // Site groups and role definitions are loaded once, in one round trip, and reused for
            // every permission entry.
            IEnumerable<Group> group_collection = client_context.LoadQuery(client_context.Web.SiteGroups.Include(
                site => site.Title
            ));
            IEnumerable<RoleDefinition> role_definition_collection =
                client_context.LoadQuery(client_context.Web.RoleDefinitions.Include(
                    role => role.Name
                ));
            client_context.ExecuteQuery();

            foreach (var permission in document_permissions)
            {
                Principal principal = null;

                // Group lookup is used only when a group name is set and no user name is; every
                // other entry resolves MemberName as a user.
                if (!string.IsNullOrEmpty(permission.GroupName) && string.IsNullOrEmpty(permission.UserName))
                {
                    _logger.LogInformation("Getting site group by name: " + permission.GroupName);

                    // Groups are matched by title after lower-casing both sides.
                    principal = group_collection.FirstOrDefault(g => g.Title.ToLower() == permission.GroupName.ToLower());
                }
                else
                {
                    _logger.LogInformation("Getting user by login name: " + permission.MemberName);
                    
                    // EnsureUser resolves the login name and makes sure the user is known to the
                    // web.
                    principal = client_context.Web.EnsureUser(permission.MemberName);
                }
                // Each principal costs its own round trip before its role bindings are built.
                client_context.Load(principal);
                client_context.ExecuteQuery();

                // Each principal gets a new binding collection, so roles are never shared between
                // entries.
                RoleDefinitionBindingCollection role_definitions = new RoleDefinitionBindingCollection(client_context);
                foreach (var role_name in permission.RoleNames)
                {
                    _logger.LogInformation("Getting role definition by name: " + role_name);
                    // Role names are matched after lower-casing, and an unknown name aborts the
                    // whole update with that name in the message.
                    var role_definition = role_definition_collection.FirstOrDefault(r => r.Name.ToLower() == role_name.ToLower());
                    if (role_definition == null)
                    {
                        throw new Exception("Role definition does not exist: " + role_name);
                    }
                    
                    _logger.LogDebug("Adding role definition binding");
                    role_definitions.Add(role_definition);
                }
                
                // Role assignments are only queued here and are sent together by the final
                // ExecuteQuery.
                list_item.RoleAssignments.Add(principal, role_definitions);
            }
            
            _logger.LogInformation("Updating permissions on list item");
            list_item.Update();
            client_context.ExecuteQuery();

            error_message = null;
            return true;
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, e.ToString());
            error_message = e.Message;
            return false;
        }
    }

    /// <summary>
    /// Does nothing: contexts are created and disposed inside each method, and the logger and
    /// factory come from outside.
    /// </summary>
    public void Dispose()
    {
    }
}
