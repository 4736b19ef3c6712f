// Stand-in for a SharePoint server, started by the tests on 127.0.0.1. It answers the client object model batches
// (POST <site>/_vti_bin/client.svc/ProcessQuery, {"ops":[...]}) that stubs/Microsoft.SharePoint.Client sends: the web,
// its document libraries and lists with their fields, folders, files with their field values, list items, and CAML
// queries over them (Eq, Neq, BeginsWith, EndsWith, Contains, IsNull, IsNotNull, And, Or; folder scope; row limit).
// Keyword (KQL) queries (the SharePoint Online library's search) over the stored files and folders.
// Everything is held in memory. Requests need the Basic credentials the server was started with (or the Bearer
// AccessToken a test sets), else 401.
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace SharePointService
{
    /// <summary>
    /// Serves the test batches: each request is logged and checked for credentials, its ops run in
    /// order under one lock, and the results go back as JSON. A path is resolved step by step from
    /// the web through lists, folders, files, items and fields into small records. A "ref" step
    /// reuses the result of an earlier op in the same batch. A "load" op serialises the target, and
    /// any other op invokes a method on it. Lists, items and pending chunked uploads live in shared
    /// collections guarded by that lock, item ids come from one counter across all lists, and URLs
    /// compare case-insensitively with trailing slashes ignored.
    /// </summary>
    public sealed class SharePointServer : IAsyncDisposable
    {
        private readonly WebApplication _app;
        private readonly object _lock = new();
        private readonly string _username;
        private readonly string _password;
        private readonly List<SpList> _lists = new();
        private readonly List<SpItem> _items = new();
        private readonly Dictionary<Guid, MemoryStream> _uploads = new();
        private readonly Guid _webId = Guid.NewGuid();
        private int _nextItemId = 1;

        private SharePointServer(WebApplication app, string username, string password, string web_path, string title)
        {
            _app = app;
            _username = username;
            _password = password;
            WebPath = "/" + web_path.Trim('/');
            Title = title;
        }

        /// <summary>The site's server-relative URL, e.g. "/sites/records".</summary>
        public string WebPath { get; }
        public string Title { get; }
        public string BaseAddress { get; private set; }
        public string SiteUrl => BaseAddress + WebPath;
        public List<string> Requests { get; } = new();

        public static async Task<SharePointServer> StartAsync(string username, string password, string web_path = "/sites/records", string title = "Records")
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            builder.Logging.ClearProviders();
            var app = builder.Build();
            var server = new SharePointServer(app, username, password, web_path, title);
            app.Run(server.HandleAsync);
            await app.StartAsync();
            server.BaseAddress = app.Urls.First().TrimEnd('/');
            return server;
        }

        public ValueTask DisposeAsync() => _app.DisposeAsync();

        /// <summary>Adds a document library (or a generic list) with the given text fields beside the standard ones.</summary>
        public Guid AddList(string title, string root_folder, bool document_library, params string[] text_fields)
        {
            lock (_lock)
            {
                var list = new SpList
                {
                    Id = Guid.NewGuid(),
                    Title = title,
                    DocumentLibrary = document_library,
                    RootFolder = WebPath.TrimEnd('/') + "/" + root_folder.Trim('/'),
                };
                list.Fields.Add(new SpField("Title", "Title", "Text", false, false));
                list.Fields.Add(new SpField("FileLeafRef", "Name", "File", false, false));
                list.Fields.Add(new SpField("FileRef", "URL Path", "Lookup", true, true));
                list.Fields.Add(new SpField("FSObjType", "Item Type", "Lookup", true, true));
                list.Fields.Add(new SpField("ContentTypeId", "Content Type ID", "ContentTypeId", true, false));
                foreach (var field in text_fields) list.Fields.Add(new SpField(field, field, "Text", false, false));
                _lists.Add(list);
                return list.Id;
            }
        }

        /// <summary>A stored file's content and field values, by server-relative URL (null when there is none).</summary>
        public (byte[] content, IReadOnlyDictionary<string, string> fields)? GetFile(string server_relative_url)
        {
            lock (_lock)
            {
                var item = _items.FirstOrDefault(i => !i.IsFolder && Same(i.Url, server_relative_url));
                return item == null ? null : (item.Content, new Dictionary<string, string>(item.Fields));
            }
        }

        private async Task HandleAsync(HttpContext http)
        {
            lock (_lock) Requests.Add(http.Request.Method + " " + http.Request.Path);
            if (!Authorised(http.Request.Headers.Authorization.ToString()))
            {
                http.Response.StatusCode = 401;
                http.Response.Headers.WWWAuthenticate = "Basic realm=\"SharePoint\"";
                return;
            }

            // Only the client object model endpoint is answered here; every other path, including
            // the REST _api endpoints a real site serves, gets 404.
            if (!http.Request.Path.Value!.EndsWith("/_vti_bin/client.svc/ProcessQuery", StringComparison.OrdinalIgnoreCase)
                || !http.Request.Path.Value.StartsWith(WebPath, StringComparison.OrdinalIgnoreCase))
            {
                http.Response.StatusCode = 404;
                return;
            }

            using var reader = new StreamReader(http.Request.Body, Encoding.UTF8);
            var request = JsonNode.Parse(await reader.ReadToEndAsync());
            JsonObject answer;
            lock (_lock)
            {
                answer = Process(request?["ops"] as JsonArray ?? new JsonArray());
            }

            http.Response.ContentType = "application/json";
            await http.Response.WriteAsync(answer.ToJsonString());
        }

        /// <summary>
        /// An OAuth access token that the server also accepts (Authorization: Bearer), as a SharePoint Online site
        /// accepts one its sign-in issued; the tests hand the same token to the connector.
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>The retention labels the site offers (GetAvailableTagsForSite).</summary>
        public List<string> RetentionLabels { get; } = new();

        private bool Authorised(string header)
        {
            if (AccessToken != null && header == "Bearer " + AccessToken) return true;
            if (!header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return false;
            string decoded;
            try
            {
                decoded = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
            }
            catch (FormatException)
            {
                return false;
            }

            var separator = decoded.IndexOf(':');
            return separator > 0 && decoded[..separator] == _username && decoded[(separator + 1)..] == _password;
        }

        private JsonObject Process(JsonArray ops)
        {
            var results = new JsonArray();
            var refs = new Dictionary<int, object>();
            var answer = new JsonObject { ["version"] = "16.0.0.0", ["results"] = results };
            for (var index = 0; index < ops.Count; index++)
            {
                var op = ops[index]!.AsObject();
                try
                {
                    var target = Resolve(op["path"] as JsonArray ?? new JsonArray(), refs);
                    if (op["op"]?.GetValue<string>() == "load")
                    {
                        results.Add(Serialize(target));
                    }
                    else
                    {
                        var result = Invoke(target, op["name"]!.GetValue<string>(), op["args"] as JsonArray ?? new JsonArray());
                        refs[index] = result;
                        results.Add(result is JsonNode node ? node : result == null ? null : Serialize(result));
                    }
                }
                catch (SpException e)
                {
                    answer["error"] = new JsonObject { ["message"] = e.Message, ["type"] = e.TypeName };
                    break;
                }
            }

            return answer;
        }

        // ---- objects reached by a path ----

        private sealed record WebObj;
        private sealed record Collection(string Kind, object Owner, JsonObject Query = null);
        private sealed record FolderObj(string Url);
        private sealed record FileObj(SpItem Item);
        private sealed record FieldObj(SpField Field, string ListRoot);

        private object Resolve(JsonArray path, Dictionary<int, object> refs)
        {
            object current = new WebObj();
            foreach (var step in path)
            {
                if (step!["ref"] is JsonNode reference)
                {
                    current = refs.TryGetValue(reference.GetValue<int>(), out var obj) ? obj : throw Fail("The object is not available.");
                }
                else if (step["nav"] is JsonNode nav)
                {
                    current = Navigate(current, nav.GetValue<string>());
                }
                else
                {
                    current = Call(current, step["call"]!.GetValue<string>(), step["args"] as JsonArray ?? new JsonArray());
                }
            }

            return current;
        }

        private object Navigate(object current, string name)
        {
            switch (current, name)
            {
                case (WebObj, "Lists"): return new Collection("Lists", current);
                case (WebObj, "Fields" or "AvailableFields"): return new Collection("Fields", current);
                case (WebObj, "ContentTypes" or "AvailableContentTypes"): return new Collection("ContentTypes", current);
                // Sub-webs, site groups and role definitions are always empty here, whereas a real
                // site has at least its built-in role definitions such as Full Control.
                case (WebObj, "Webs" or "SiteGroups" or "RoleDefinitions"): return new Collection("Empty", current);
                case (WebObj, "RootFolder"): return new FolderObj(WebPath);
                case (SpList list, "RootFolder"): return new FolderObj(list.RootFolder);
                case (SpList list, "Fields"): return new Collection("Fields", list);
                case (SpList list, "ContentTypes"): return new Collection("ContentTypes", list);
                case (SpList list, "WorkflowAssociations"): return new Collection("Empty", list);
                case (FolderObj folder, "ListItemAllFields"): return FolderItem(folder.Url);
                case (FolderObj folder, "Files"): return new Collection("Files", folder);
                case (FolderObj folder, "Folders"): return new Collection("Folders", folder);
                case (FolderObj folder, "ParentFolder"): return new FolderObj(Parent(folder.Url));
                case (FileObj file, "ListItemAllFields"): return file.Item;
                case (SpItem item, "ParentList"): return ListOf(item);
                case (SpItem item, "File") when !item.IsFolder: return new FileObj(item);
                case (SpItem item, "Folder") when item.IsFolder: return new FolderObj(item.Url);
                case (SpItem item, "AttachmentFiles" or "RoleAssignments"): return new Collection("Empty", item);
                // This server holds no workflows: every list and content type has no workflow associations.
                case (_, "WorkflowAssociations"): return new Collection("Empty", current);
                default: throw Fail($"'{name}' is not available on this object.");
            }
        }

        private object Call(object current, string name, JsonArray args)
        {
            switch (current, name)
            {
                case (WebObj, "GetFileByServerRelativeUrl"):
                    {
                        var url = Normalise(Arg(args, 0));
                        var item = _items.FirstOrDefault(i => !i.IsFolder && Same(i.Url, url))
                            ?? throw new SpException("File Not Found.", "System.IO.FileNotFoundException");
                        return new FileObj(item);
                    }
                case (WebObj, "GetFolderByServerRelativeUrl"):
                    {
                        var url = Normalise(Arg(args, 0));
                        if (!FolderExists(url)) throw new SpException("File Not Found.", "System.IO.FileNotFoundException");
                        return new FolderObj(_lists.FirstOrDefault(l => Same(l.RootFolder, url))?.RootFolder
                            ?? _items.FirstOrDefault(i => i.IsFolder && Same(i.Url, url))?.Url ?? url);
                    }
                case (WebObj, "GetSubwebsForCurrentUser"): return new Collection("Empty", current);
                case (WebObj, "GetList"):
                    return _lists.FirstOrDefault(l => Same(l.RootFolder, Normalise(Arg(args, 0)))) ?? throw new SpException("File Not Found.", "System.IO.FileNotFoundException");
                case (Collection { Kind: "Lists" }, "GetById"):
                    return _lists.FirstOrDefault(l => l.Id == Guid.Parse(Arg(args, 0))) ?? throw Fail("List does not exist.");
                case (Collection { Kind: "Lists" }, "GetByTitle"):
                    return _lists.FirstOrDefault(l => string.Equals(l.Title, Arg(args, 0), StringComparison.OrdinalIgnoreCase)) ?? throw Fail("List does not exist.");
                case (Collection { Kind: "Fields" } fields, "GetById" or "GetByInternalNameOrTitle" or "GetByTitle"):
                    {
                        var key = Arg(args, 0);
                        var field = FieldsOf(fields.Owner).FirstOrDefault(f => f.Id.ToString() == key
                            || string.Equals(f.InternalName, key, StringComparison.OrdinalIgnoreCase)
                            || string.Equals(f.Title, key, StringComparison.OrdinalIgnoreCase))
                            ?? throw new SpException($"Column '{key}' does not exist.", "System.ArgumentException");
                        return new FieldObj(field, (fields.Owner as SpList)?.RootFolder);
                    }
                case (SpList list, "GetItems"): return new Collection("Items", list, args[0]!.AsObject());
                case (SpList list, "GetItemById"):
                    return _items.FirstOrDefault(i => i.ListId == list.Id && i.Id == int.Parse(Arg(args, 0))) ?? throw Fail("Item does not exist.");
                default: throw Fail($"'{name}' is not supported by this server.");
            }
        }

        private object Invoke(object target, string name, JsonArray args)
        {
            switch (target, name)
            {
                case (WebObj, "GetAvailableTagsForSite"):
                    return new JsonArray(RetentionLabels.Select(label => (JsonNode)new JsonObject { ["TagName"] = label }).ToArray());
                case (WebObj, "SearchQuery"):
                    return Search(args[0]!.AsObject());
                case (WebObj, "WebUrlFromPageUrl"):
                    {
                        var page = new Uri(Arg(args, 0));
                        if (!page.AbsolutePath.StartsWith(WebPath, StringComparison.OrdinalIgnoreCase))
                            throw Fail("The page does not belong to this site.");
                        return JsonValue.Create(BaseAddress + WebPath);
                    }
                case (Collection { Kind: "Files", Owner: FolderObj folder }, "Add"):
                    {
                        var url = Normalise(Arg(args, 0));
                        if (!url.Contains('/', StringComparison.Ordinal) || !url.StartsWith('/')) url = folder.Url.TrimEnd('/') + "/" + url.Trim('/');
                        var overwrite = args[1]!.GetValue<bool>();
                        var existing = _items.FirstOrDefault(i => !i.IsFolder && Same(i.Url, url));
                        if (existing != null && !overwrite)
                            throw new SpException($"A file with the name {url} already exists.", "Microsoft.SharePoint.SPException");
                        if (!FolderExists(Parent(url))) throw new SpException("File Not Found.", "System.IO.FileNotFoundException");
                        var item = existing ?? NewItem(ListContaining(url), url, false);
                        item.Content = Convert.FromBase64String(Arg(args, 2));
                        return new FileObj(item);
                    }
                case (Collection { Kind: "Folders", Owner: FolderObj folder }, "Add"):
                    {
                        var url = Normalise(Arg(args, 0));
                        if (!url.StartsWith(WebPath, StringComparison.OrdinalIgnoreCase)) url = folder.Url.TrimEnd('/') + "/" + url.Trim('/');
                        return FolderExists(url) ? new FolderObj(url) : new FolderObj(NewItem(ListContaining(url), url, true).Url);
                    }
                case (SpList list, "AddItem"):
                    {
                        var info = args[0]!.AsObject();
                        var is_folder = info["UnderlyingObjectType"]?.GetValue<string>() == "Folder";
                        var parent = string.IsNullOrEmpty(info["FolderUrl"]?.GetValue<string>()) ? list.RootFolder : Normalise(info["FolderUrl"]!.GetValue<string>());
                        var leaf = info["LeafName"]?.GetValue<string>()?.Trim('/');
                        var url = parent.TrimEnd('/') + "/" + (string.IsNullOrEmpty(leaf) ? $"{_nextItemId}_.000" : leaf);
                        return NewItem(list, url, is_folder);
                    }
                case (SpItem item, "Update"):
                    {
                        foreach (var (key, value) in args[0]!.AsObject())
                        {
                            if (!ListOf(item).Fields.Any(f => string.Equals(f.InternalName, key, StringComparison.OrdinalIgnoreCase)))
                                throw new SpException($"Column '{key}' does not exist. It may have been deleted by another user.", "System.ArgumentException");
                            item.Fields[key] = value is JsonValue v ? v.ToString() : value?.ToJsonString();
                        }
                        return null;
                    }
                case (SpItem, "DeleteObject"):
                case (FileObj, "DeleteObject"):
                    {
                        var removed = target as SpItem ?? ((FileObj)target).Item;
                        _items.RemoveAll(i => i == removed || (removed.IsFolder && i.Url.StartsWith(removed.Url + "/", StringComparison.OrdinalIgnoreCase)));
                        return null;
                    }
                // BreakRoleInheritance does nothing here, so the item keeps its parent's
                // permissions; SharePoint gives the item its own unique permissions.
                case (SpItem, "BreakRoleInheritance"): return null;
                case (FileObj file, "CheckOut"): file.Item.CheckOutType = "Online"; return null;
                // CheckIn only clears the check-out: its comment and check-in type are ignored, no
                // new version is made and UIVersionLabel stays "1.0", unlike SharePoint, which
                // records a new version.
                case (FileObj file, "CheckIn" or "UndoCheckOut"): file.Item.CheckOutType = "None"; return null;
                case (FileObj file, "OpenBinaryStream"): return JsonValue.Create(Convert.ToBase64String(file.Item.Content));
                case (FileObj file, "SaveBinary"): file.Item.Content = Convert.FromBase64String(Arg(args, 0)); return null;
                case (FileObj file, "StartUpload" or "ContinueUpload"):
                    {
                        var id = Guid.Parse(Arg(args, 0));
                        if (name == "StartUpload") _uploads[id] = new MemoryStream();
                        var chunk = Convert.FromBase64String(Arg(args, name == "StartUpload" ? 1 : 2));
                        _uploads[id].Write(chunk);
                        return JsonValue.Create(_uploads[id].Length);
                    }
                case (FileObj file, "FinishUpload"):
                    {
                        var id = Guid.Parse(Arg(args, 0));
                        _uploads[id].Write(Convert.FromBase64String(Arg(args, 2)));
                        file.Item.Content = _uploads[id].ToArray();
                        _uploads.Remove(id);
                        return file;
                    }
                default: throw Fail($"'{name}' is not supported by this server.");
            }
        }

        // ---- serialisation ----

        private JsonNode Serialize(object obj)
        {
            switch (obj)
            {
                case WebObj:
                    return new JsonObject
                    {
                        ["Id"] = _webId.ToString(), ["Title"] = Title, ["Description"] = "", ["ServerRelativeUrl"] = WebPath,
                        ["Url"] = BaseAddress + WebPath, ["_path"] = new JsonArray(),
                    };
                case SpList list: return ListJson(list, true);
                case FolderObj folder:
                    return new JsonObject
                    {
                        ["Name"] = folder.Url.Split('/').Last(), ["ServerRelativeUrl"] = folder.Url, ["Exists"] = true,
                        ["ItemCount"] = Children(folder.Url, false).Count(),
                        ["ListItemAllFields"] = FolderItem(folder.Url) is SpItem folder_item ? ItemJson(folder_item) : null,
                        ["_path"] = Path(Step("GetFolderByServerRelativeUrl", folder.Url)),
                    };
                case FileObj file: return FileJson(file.Item);
                case SpItem item: return ItemJson(item);
                case FieldObj field: return FieldJson(field.Field, field.ListRoot);
                case Collection collection: return new JsonObject { ["items"] = new JsonArray(Items(collection).ToArray()) };
                default: return null;
            }
        }

        private IEnumerable<JsonNode> Items(Collection collection)
        {
            switch (collection.Kind)
            {
                case "Lists": return _lists.Select(l => (JsonNode)ListJson(l, true));
                case "Fields": return FieldsOf(collection.Owner).Select(f => (JsonNode)FieldJson(f, (collection.Owner as SpList)?.RootFolder));
                case "ContentTypes":
                    return new[]
                    {
                        (JsonNode)new JsonObject
                        {
                            // Every web and list reports only this one fixed Document content
                            // type, whereas a real site has many (Item, Folder, Document and
                            // others) and each list has its own set.
                            ["Id"] = "0x0101", ["StringId"] = "0x0101", ["Name"] = "Document", ["Description"] = "", ["Group"] = "Document Content Types",
                            ["Hidden"] = false, ["SchemaXml"] = "<ContentType ID=\"0x0101\" Name=\"Document\" Group=\"Document Content Types\"><Fields /></ContentType>",
                        },
                    };
                case "Files": return Children(((FolderObj)collection.Owner).Url, false).Where(i => !i.IsFolder).Select(i => (JsonNode)FileJson(i));
                case "Folders": return Children(((FolderObj)collection.Owner).Url, false).Where(i => i.IsFolder).Select(i => Serialize(new FolderObj(i.Url)));
                case "Items": return Query((SpList)collection.Owner, collection.Query!).Select(i => (JsonNode)ItemJson(i));
                default: return Array.Empty<JsonNode>();
            }
        }

        private JsonObject ListJson(SpList list, bool with_root_folder)
        {
            var json = new JsonObject
            {
                ["Id"] = list.Id.ToString(), ["Title"] = list.Title, ["Description"] = "",
                ["BaseType"] = list.DocumentLibrary ? "DocumentLibrary" : "GenericList", ["BaseTemplate"] = list.DocumentLibrary ? 101 : 100,
                ["Hidden"] = false, ["IsApplicationList"] = false, ["IsCatalog"] = false, ["EnableVersioning"] = false, ["ForceCheckout"] = false,
                ["ItemCount"] = _items.Count(i => i.ListId == list.Id),
                ["_path"] = Path(new JsonObject { ["nav"] = "Lists" }, Step("GetById", list.Id.ToString())),
            };
            if (with_root_folder) json["RootFolder"] = Serialize(new FolderObj(list.RootFolder));
            return json;
        }

        private JsonObject FileJson(SpItem item)
        {
            return new JsonObject
            {
                ["Name"] = item.Url.Split('/').Last(), ["Title"] = item.Fields.GetValueOrDefault("Title"), ["ServerRelativeUrl"] = item.Url,
                ["Length"] = (long)(item.Content?.Length ?? 0), ["Exists"] = true, ["CheckOutType"] = item.CheckOutType,
                ["UIVersionLabel"] = "1.0", ["TimeLastModified"] = item.Modified.ToString("o"), ["TimeCreated"] = item.Created.ToString("o"),
                ["ListItemAllFields"] = ItemJson(item),
                ["_path"] = Path(Step("GetFileByServerRelativeUrl", item.Url)),
            };
        }

        private JsonObject ItemJson(SpItem item)
        {
            var list = ListOf(item);
            var values = new JsonObject();
            foreach (var (key, value) in item.Fields) values[key] = value;
            values["ID"] = item.Id;
            values["Id"] = item.Id;
            values["FileRef"] = item.Url;
            values["FileLeafRef"] = item.Url.Split('/').Last();
            values["FSObjType"] = item.IsFolder ? "1" : "0";
            values["UniqueId"] = new JsonObject { ["$guid"] = item.UniqueId.ToString() };
            return new JsonObject
            {
                ["Id"] = item.Id,
                ["DisplayName"] = item.Fields.GetValueOrDefault("Title") is { Length: > 0 } title && !list.DocumentLibrary ? title : System.IO.Path.GetFileNameWithoutExtension(item.Url.Split('/').Last()),
                ["FileSystemObjectType"] = item.IsFolder ? "Folder" : "File",
                ["FieldValues"] = values,
                ["ParentList"] = ListJson(list, false),
                ["_path"] = Path(new JsonObject { ["nav"] = "Lists" }, Step("GetById", list.Id.ToString()), Step("GetItemById", item.Id.ToString())),
            };
        }

        private static JsonObject FieldJson(SpField field, string list_root)
        {
            var schema = new XElement("Field", new XAttribute("ID", "{" + field.Id + "}"), new XAttribute("Name", field.InternalName),
                new XAttribute("StaticName", field.InternalName), new XAttribute("DisplayName", field.Title), new XAttribute("Type", field.Type),
                new XAttribute("Required", "FALSE"), new XAttribute("ReadOnly", field.ReadOnly ? "TRUE" : "FALSE"),
                new XAttribute("Hidden", field.Hidden ? "TRUE" : "FALSE"));
            // FieldTypeKind is "Text" or else "Computed" and Required is always false, whereas
            // SharePoint reports each column's true kind and required setting.
            return new JsonObject
            {
                ["Id"] = field.Id.ToString(), ["Title"] = field.Title, ["InternalName"] = field.InternalName, ["StaticName"] = field.InternalName,
                ["TypeAsString"] = field.Type, ["FieldTypeKind"] = field.Type == "Text" ? "Text" : "Computed", ["Hidden"] = field.Hidden,
                ["ReadOnlyField"] = field.ReadOnly, ["Required"] = false, ["Group"] = "Custom Columns", ["Description"] = "", ["DefaultValue"] = null,
                ["SchemaXml"] = schema.ToString(SaveOptions.DisableFormatting),
                ["_path"] = list_root == null
                    ? Path(new JsonObject { ["nav"] = "Fields" }, Step("GetById", field.Id.ToString()))
                    : Path(Step("GetList", list_root), new JsonObject { ["nav"] = "Fields" }, Step("GetById", field.Id.ToString())),
            };
        }

        // ---- CAML ----

        private IEnumerable<SpItem> Query(SpList list, JsonObject query)
        {
            var view = XElement.Parse(query["ViewXml"]?.GetValue<string>() ?? "<View />");
            // Recursive and RecursiveAll are treated alike here and both return folders. In
            // SharePoint, Recursive returns only the files of all subfolders, and RecursiveAll
            // returns files and folders.
            var recursive = ((string)view.Attribute("Scope") ?? "").StartsWith("Recursive", StringComparison.OrdinalIgnoreCase);
            var folder = string.IsNullOrEmpty(query["FolderServerRelativeUrl"]?.GetValue<string>()) ? list.RootFolder : Normalise(query["FolderServerRelativeUrl"]!.GetValue<string>());
            var where = view.Element("Query")?.Element("Where")?.Elements().FirstOrDefault();
            var limit = int.TryParse((string)view.Element("RowLimit"), out var rows) && rows > 0 ? rows : int.MaxValue;

            // OrderBy and ViewFields are ignored, so rows come in stored order, and no paging
            // position comes back when RowLimit cuts the result, unlike SharePoint.
            return Children(folder, recursive).Where(i => i.ListId == list.Id && (where == null || Matches(i, where))).Take(limit).ToList();
        }

        private static bool Matches(SpItem item, XElement condition)
        {
            switch (condition.Name.LocalName)
            {
                case "And": return condition.Elements().All(c => Matches(item, c));
                case "Or": return condition.Elements().Any(c => Matches(item, c));
            }

            var field = (string)condition.Element("FieldRef")?.Attribute("Name");
            var actual = FieldValue(item, field);
            var expected = (string)condition.Element("Value") ?? "";
            // Values compare as case-insensitive text whatever their Type attribute, so numbers
            // and dates don't compare by value as in SharePoint; Lt, Gt, Leq, Geq and In, which
            // SharePoint supports, fail here.
            switch (condition.Name.LocalName)
            {
                case "IsNull": return string.IsNullOrEmpty(actual);
                case "IsNotNull": return !string.IsNullOrEmpty(actual);
                case "Eq": return string.Equals(actual, expected, StringComparison.OrdinalIgnoreCase);
                case "Neq": return !string.Equals(actual, expected, StringComparison.OrdinalIgnoreCase);
                case "BeginsWith": return actual != null && actual.StartsWith(expected, StringComparison.OrdinalIgnoreCase);
                case "EndsWith": return actual != null && actual.EndsWith(expected, StringComparison.OrdinalIgnoreCase);
                case "Contains": return actual != null && actual.Contains(expected, StringComparison.OrdinalIgnoreCase);
                default: throw Fail($"The CAML element '{condition.Name.LocalName}' is not supported by this server.");
            }
        }

        private static string FieldValue(SpItem item, string field)
        {
            switch (field)
            {
                case "FSObjType": return item.IsFolder ? "1" : "0";
                case "FileLeafRef": return item.Url.Split('/').Last();
                case "FileRef": return item.Url;
                case "ID": return item.Id.ToString();
                default: return item.Fields.GetValueOrDefault(field);
            }
        }

        // ---- keyword (KQL) search ----

        /// <summary>
        /// Evaluates a keyword query over the stored files and folders: property restrictions field:"value" (with *
        /// wildcards at either end) and field:*, joined by AND, OR, NOT and parentheses; a bare word matches the name.
        /// Properties: filename/FileLeafRef (the name), title, path (URL prefix), IsDocument, IsContainer, else a field.
        /// </summary>
        private JsonArray Search(JsonObject query)
        {
            var tokens = KqlTokens(query["QueryText"]?.GetValue<string>() ?? "");
            var limit = query["RowLimit"]?.GetValue<int>() ?? 50;
            var rows = new JsonArray();
            // Items are searchable as soon as they are stored, whereas SharePoint search finds
            // them only after a crawl. A bare word here matches only the name, and a real search
            // also matches indexed content.
            foreach (var item in _items.Where(i => Kql(i, tokens)).Take(limit))
            {
                var name = item.Url.Split('/').Last();
                rows.Add(new JsonObject
                {
                    ["Path"] = BaseAddress + item.Url,
                    ["Title"] = item.Fields.GetValueOrDefault("Title") ?? name,
                    ["FileName"] = name,
                    ["UniqueId"] = item.UniqueId.ToString(),
                    ["IsDocument"] = (!item.IsFolder).ToString(),
                    ["IsContainer"] = item.IsFolder.ToString(),
                });
            }
            return rows;
        }

        private static List<string> KqlTokens(string text)
        {
            var tokens = new List<string>();
            var current = new StringBuilder();
            var quoted = false;
            foreach (var c in text)
            {
                if (c == '"') { quoted = !quoted; current.Append(c); }
                else if (!quoted && (c == '(' || c == ')' || char.IsWhiteSpace(c)))
                {
                    if (current.Length > 0) { tokens.Add(current.ToString()); current.Clear(); }
                    if (!char.IsWhiteSpace(c)) tokens.Add(c.ToString());
                }
                else current.Append(c);
            }
            if (current.Length > 0) tokens.Add(current.ToString());
            return tokens;
        }

        private bool Kql(SpItem item, List<string> tokens)
        {
            if (tokens.Count == 0) return true;
            var position = 0;
            var result = KqlOr(item, tokens, ref position);
            if (position != tokens.Count) throw Fail("The search query could not be parsed.");
            return result;
        }

        private bool KqlOr(SpItem item, List<string> tokens, ref int position)
        {
            var result = KqlAnd(item, tokens, ref position);
            while (position < tokens.Count && tokens[position] == "OR")
            {
                position++;
                result |= KqlAnd(item, tokens, ref position);
            }
            return result;
        }

        private bool KqlAnd(SpItem item, List<string> tokens, ref int position)
        {
            var result = KqlTerm(item, tokens, ref position);
            while (position < tokens.Count && tokens[position] != "OR" && tokens[position] != ")")
            {
                if (tokens[position] == "AND") position++;
                result &= KqlTerm(item, tokens, ref position);
            }
            return result;
        }

        private bool KqlTerm(SpItem item, List<string> tokens, ref int position)
        {
            if (position >= tokens.Count) throw Fail("The search query could not be parsed.");
            var token = tokens[position++];
            if (token == "NOT") return !KqlTerm(item, tokens, ref position);
            if (token == "(")
            {
                var inner = KqlOr(item, tokens, ref position);
                if (position >= tokens.Count || tokens[position++] != ")") throw Fail("The search query could not be parsed.");
                return inner;
            }

            var colon = token.IndexOf(':');
            var property = colon > 0 ? token[..colon] : "filename";
            var pattern = (colon > 0 ? token[(colon + 1)..] : token).Trim('"');
            string actual = property.ToLowerInvariant() switch
            {
                "filename" or "fileleafref" => item.Url.Split('/').Last(),
                "title" => item.Fields.GetValueOrDefault("Title") ?? item.Url.Split('/').Last(),
                "path" => BaseAddress + item.Url,
                "isdocument" => (!item.IsFolder).ToString(),
                "iscontainer" => item.IsFolder.ToString(),
                _ => item.Fields.GetValueOrDefault(property),
            };
            if (pattern == "*") return !string.IsNullOrEmpty(actual);
            if (actual == null) return false;
            if (property.Equals("path", StringComparison.OrdinalIgnoreCase))
                return actual.StartsWith(pattern.TrimEnd('*').TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase);
            var starts = pattern.EndsWith('*');
            var ends = pattern.StartsWith('*');
            var core = pattern.Trim('*');
            return (starts, ends) switch
            {
                (true, true) => actual.Contains(core, StringComparison.OrdinalIgnoreCase),
                (true, false) => actual.StartsWith(core, StringComparison.OrdinalIgnoreCase),
                (false, true) => actual.EndsWith(core, StringComparison.OrdinalIgnoreCase),
                _ => string.Equals(actual, core, StringComparison.OrdinalIgnoreCase),
            };
        }

        // ---- helpers ----

        private SpItem NewItem(SpList list, string url, bool is_folder)
        {
            var item = new SpItem { Id = _nextItemId++, ListId = list.Id, Url = url, IsFolder = is_folder };
            if (is_folder) item.Fields["Title"] = url.Split('/').Last();
            _items.Add(item);
            return item;
        }

        private SpList ListContaining(string url)
            => _lists.FirstOrDefault(l => url.StartsWith(l.RootFolder + "/", StringComparison.OrdinalIgnoreCase) || Same(l.RootFolder, url))
               ?? throw new SpException("File Not Found.", "System.IO.FileNotFoundException");

        private SpList ListOf(SpItem item) => _lists.First(l => l.Id == item.ListId);

        private IEnumerable<SpField> FieldsOf(object owner)
            => owner is SpList list ? list.Fields : _lists.SelectMany(l => l.Fields).GroupBy(f => f.InternalName).Select(g => g.First());

        private IEnumerable<SpItem> Children(string folder, bool recursive)
            => _items.Where(i => i.Url.StartsWith(folder.TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase)
                                 && (recursive || Same(Parent(i.Url), folder)));

        private object FolderItem(string url) => _items.FirstOrDefault(i => i.IsFolder && Same(i.Url, url));

        private bool FolderExists(string url)
            => Same(url, WebPath) || _lists.Any(l => Same(l.RootFolder, url)) || _items.Any(i => i.IsFolder && Same(i.Url, url));

        private static string Parent(string url) => url.Substring(0, Math.Max(0, url.TrimEnd('/').LastIndexOf('/')));
        private static string Normalise(string url) => "/" + Uri.UnescapeDataString(url ?? "").Trim('/');
        private static bool Same(string a, string b) => string.Equals(a?.TrimEnd('/'), b?.TrimEnd('/'), StringComparison.OrdinalIgnoreCase);
        private static string Arg(JsonArray args, int index) => args.Count > index && args[index] is JsonValue v ? v.ToString() : null;
        private static JsonObject Step(string call, string arg) => new JsonObject { ["call"] = call, ["args"] = new JsonArray(arg) };
        private static JsonArray Path(params JsonNode[] steps) => new JsonArray(steps);
        private static SpException Fail(string message) => new SpException(message, "Microsoft.SharePoint.SPException");

        private sealed class SpException : Exception
        {
            public SpException(string message, string type_name) : base(message) { TypeName = type_name; }
            public string TypeName { get; }
        }

        private sealed class SpList
        {
            public Guid Id { get; init; }
            public string Title { get; init; }
            public bool DocumentLibrary { get; init; }
            public string RootFolder { get; init; }
            public List<SpField> Fields { get; } = new();
        }

        private sealed record SpField(string InternalName, string Title, string Type, bool Hidden, bool ReadOnly)
        {
            /// <summary>
            /// Every field gets a fresh Guid, so built-in columns such as Title have a different ID
            /// in each list and each run, whereas SharePoint keeps one fixed ID for them.
            /// </summary>
            public Guid Id { get; } = Guid.NewGuid();
        }

        private sealed class SpItem
        {
            public int Id { get; init; }
            public Guid UniqueId { get; } = Guid.NewGuid();
            public Guid ListId { get; init; }
            public string Url { get; init; }
            public bool IsFolder { get; init; }
            public Dictionary<string, string> Fields { get; } = new(StringComparer.OrdinalIgnoreCase);
            public byte[] Content { get; set; } = Array.Empty<byte>();
            public string CheckOutType { get; set; } = "None";
            public DateTime Created { get; } = DateTime.UtcNow;
            /// <summary>
            /// Modified is set once at creation and never changes, so TimeLastModified stays the
            /// same after an overwrite, SaveBinary or Update, whereas SharePoint updates it.
            /// </summary>
            public DateTime Modified { get; } = DateTime.UtcNow;
        }
    }
}
