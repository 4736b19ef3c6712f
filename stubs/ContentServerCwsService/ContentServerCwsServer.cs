// Stand-in for an AlraVia Content Server's Content Web Services (SOAP 1.1), which cannot be reached from here. It serves,
// on 127.0.0.1 (the connector's Server Address, with the connector's default endpoint suffixes), the calls the web
// services connector (189) makes to upload a document and to browse for it:
// - cws/authentication.svc: AuthenticateUser (a token for the user and password it was started with, else a fault
//   "Invalid username/password specified."), GetSessionExpirationDate;
// - cws/documentmanagement.svc: GetRootNode (EnterpriseWS), GetNode, GetNodeByName, ListNodes, GetAttributeGroupTemplate
//   (a category a test added, key "{id}.{version}"), CreateDocumentContext (name, comment, parent, category values),
//   DeleteNode;
// - cws/contentservice.svc: UploadContent (MTOM: the file of an open document context; the new document's ID).
// Every call but AuthenticateUser needs a token it gave in the OTAuthentication header (else the fault code
// Core.SessionExpired). Documents are kept with their file and category values; the browse answers from them.
using System.Globalization;
using System.Net.Http.Headers;
using System.Text;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.ContentServerCwsService;

public sealed class ContentServerCwsServer : IAsyncDisposable
{
    public const long ENTERPRISE_WORKSPACE = 2000;
    public const long VOLUME = -2000;

    private static readonly XNamespace SOAP = "http://schemas.xmlsoap.org/soap/envelope/";
    private static readonly XNamespace XSI = "http://www.w3.org/2001/XMLSchema-instance";
    private static readonly XNamespace API = "urn:api.ecm.alravia.com";
    private static readonly XNamespace CORE = "urn:Core.service.livelink.alravia.com";
    private static readonly XNamespace DOCMAN = "urn:DocMan.service.livelink.alravia.com";

    public sealed class Node
    {
        public required long Id { get; init; }
        public required string Name { get; init; }
        /// <summary>The server's node type name: EnterpriseWS, Folder or Document.</summary>
        public required string Type { get; init; }
        public required long ParentId { get; init; }
        public string? Comment { get; set; }
        public string? FileName { get; set; }
        public byte[] Content { get; set; } = [];
        /// <summary>Category values: "{category name}|{attribute}" to the values given.</summary>
        public Dictionary<string, string[]> Attributes { get; } = [];
    }

    public sealed record Category(long Id, string Name, string[] Attributes);

    private sealed record Context(long ParentId, string Name, string? Comment, Dictionary<string, string[]> Attributes);

    private readonly WebApplication _app;
    private readonly string _userName;
    private readonly string _password;
    private readonly HashSet<string> _tokens = [];
    private readonly Dictionary<string, Context> _contexts = [];
    private long _nextId = ENTERPRISE_WORKSPACE;

    public List<Node> Nodes { get; } = [new Node { Id = ENTERPRISE_WORKSPACE, Name = "Enterprise Workspace", Type = "EnterpriseWS", ParentId = -1 }];

    public List<Category> Categories { get; } = [];

    /// <summary>The Server Address the connector is given.</summary>
    public string ServerAddress { get; private set; } = string.Empty;

    private ContentServerCwsServer(string user_name, string password)
    {
        (_userName, _password) = (user_name, password);
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.MapPost("/cws/{service}", Dispatch);
    }

    public static async Task<ContentServerCwsServer> StartAsync(string user_name, string password)
    {
        var server = new ContentServerCwsServer(user_name, password);
        await server._app.StartAsync();
        server.ServerAddress = server._app.Urls.First() + "/";
        return server;
    }

    public Node AddFolder(string name, long parent_id = ENTERPRISE_WORKSPACE)
    {
        var folder = new Node { Id = ++_nextId, Name = name, Type = "Folder", ParentId = parent_id };
        Nodes.Add(folder);
        return folder;
    }

    public Category AddCategory(string name, params string[] attributes)
    {
        var category = new Category(++_nextId, name, attributes);
        Categories.Add(category);
        return category;
    }

    private async Task Dispatch(HttpContext context, string service)
    {
        var (envelope, parts) = await ReadAsync(context.Request);
        var header = envelope.Root!.Element(SOAP + "Header");
        var body = envelope.Root!.Element(SOAP + "Body")!.Elements().FirstOrDefault();
        var action = context.Request.Headers["SOAPAction"].ToString().Trim('"');
        var operation = action[(action.LastIndexOf('/') + 1)..];
        var mtom = service.Equals("contentservice.svc", StringComparison.OrdinalIgnoreCase);

        if (operation == "AuthenticateUser")
        {
            if (Text(body, "userName") != _userName || Text(body, "userPassword") != _password)
            {
                await WriteFaultAsync(context.Response, "s:Client", "Invalid username/password specified.");
                return;
            }
            var token = Guid.NewGuid().ToString("N");
            _tokens.Add(token);
            await WriteAsync(context.Response, null, new XElement(CORE + "AuthenticateUserResponse", new XElement(CORE + "AuthenticateUserResult", token)), mtom);
            return;
        }

        var current_token = header?.Descendants().FirstOrDefault(element => element.Name.LocalName == "AuthenticationToken")?.Value;
        if (current_token is null || !_tokens.Contains(current_token))
        {
            await WriteFaultAsync(context.Response, "a:Core.SessionExpired", "Your session has expired.");
            return;
        }

        XElement? result = operation switch
        {
            "GetSessionExpirationDate" => new XElement(CORE + "GetSessionExpirationDateResponse",
                new XElement(CORE + "GetSessionExpirationDateResult", DateTime.Now.AddHours(1).ToString("s", CultureInfo.InvariantCulture))),
            "GetRootNode" => Response("GetRootNode", NodeElement("GetRootNodeResult", Nodes[0])),
            "GetNode" => FindNode(Long(body, "ID")) is { } node ? Response("GetNode", NodeElement("GetNodeResult", node)) : null,
            "GetNodeByName" => Response("GetNodeByName", Nodes.FirstOrDefault(node => node.ParentId == Long(body, "parentID")
                && string.Equals(node.Name, Text(body, "name"), StringComparison.OrdinalIgnoreCase)) is { } named ? NodeElement("GetNodeByNameResult", named) : null),
            "ListNodes" => Response("ListNodes", Nodes.Where(node => node.ParentId == Long(body, "parentID")).Select(node => NodeElement("ListNodesResult", node)).ToArray()),
            "GetAttributeGroupTemplate" => Template(Text(body, "key")),
            "CreateDocumentContext" => CreateContext(body!),
            "DeleteNode" => FindNode(Long(body, "ID")) is { } deleted && Nodes.Remove(deleted) ? Response("DeleteNode") : null,
            "UploadContent" => Upload(header!, body!, parts),
            _ => null,
        };

        if (result is null)
        {
            await WriteFaultAsync(context.Response, "s:Client", $"The operation '{operation}' failed: the object does not exist.");
            return;
        }

        await WriteAsync(context.Response, new XElement(API + "OTAuthentication", new XElement(API + "AuthenticationToken", current_token)), result, mtom);
    }

    private Node? FindNode(long id) => Nodes.FirstOrDefault(node => node.Id == id);

    private static XElement Response(string operation, params object?[] content) => new(DOCMAN + operation + "Response", content);

    private XElement? Template(string? key)
    {
        var id = long.TryParse(key?.Split('.')[0], out var value) ? value : 0;
        var category = Categories.FirstOrDefault(item => item.Id == id);
        if (category is null)
        {
            return null;
        }
        return Response("GetAttributeGroupTemplate", new XElement(DOCMAN + "GetAttributeGroupTemplateResult",
            new XElement(DOCMAN + "DisplayName", category.Name),
            new XElement(DOCMAN + "Key", key),
            new XElement(DOCMAN + "Type", "Category"),
            category.Attributes.Select((attribute, index) => new XElement(DOCMAN + "Values",
                new XAttribute(XNamespace.Xmlns + "c", CORE.NamespaceName),
                new XAttribute(XSI + "type", "c:StringValue"),
                new XElement(CORE + "Description", attribute),
                new XElement(CORE + "Key", $"{key}.{index + 2}")))));
    }

    private XElement CreateContext(XElement body)
    {
        var attributes = new Dictionary<string, string[]>();
        foreach (var group in body.Descendants().Where(element => element.Name.LocalName == "AttributeGroups"))
        {
            var group_name = Text(group, "DisplayName");
            foreach (var value in group.Elements().Where(element => element.Name.LocalName == "Values"))
            {
                attributes[$"{group_name}|{Text(value, "Description")}"] = value.Elements()
                    .Where(element => element.Name.LocalName == "Values").Select(element => element.Value).ToArray();
            }
        }
        var context_id = Guid.NewGuid().ToString("N");
        _contexts[context_id] = new Context(Long(body, "parentID"), Text(body, "name") ?? string.Empty, Text(body, "comment"), attributes);
        return Response("CreateDocumentContext", new XElement(DOCMAN + "CreateDocumentContextResult", context_id));
    }

    private XElement? Upload(XElement header, XElement body, Dictionary<string, byte[]> parts)
    {
        var context_id = header.Elements().FirstOrDefault(element => element.Name.LocalName == "contextID")?.Value;
        if (context_id is null || !_contexts.Remove(context_id, out var context) || FindNode(context.ParentId) is null)
        {
            return null;
        }
        var include = body.DescendantsAndSelf().FirstOrDefault(element => element.Name.LocalName == "Include")?.Attribute("href")?.Value;
        var content = include is not null && parts.TryGetValue(include.StartsWith("cid:") ? Uri.UnescapeDataString(include[4..]) : include, out var bytes)
            ? bytes : Convert.FromBase64String(body.Value);
        var file_name = header.Descendants().FirstOrDefault(element => element.Name.LocalName == "FileName")?.Value;
        var document = new Node { Id = ++_nextId, Name = context.Name, Type = "Document", ParentId = context.ParentId, Comment = context.Comment, FileName = file_name, Content = content };
        foreach (var (name, values) in context.Attributes)
        {
            document.Attributes[name] = values;
        }
        Nodes.Add(document);
        return new XElement(CORE + "UploadContentResponse", new XElement(CORE + "UploadContentResult", document.Id.ToString(CultureInfo.InvariantCulture)));
    }

    private XElement NodeElement(string element_name, Node node)
    {
        var container = node.Type != "Document";
        return new XElement(DOCMAN + element_name,
            new XElement(DOCMAN + "Catalog", 0),
            container ? new XElement(DOCMAN + "ContainerInfo", new XElement(DOCMAN + "ChildCount", Nodes.Count(child => child.ParentId == node.Id))) : null,
            new XElement(DOCMAN + "ID", node.Id),
            new XElement(DOCMAN + "Name", node.Name),
            new XElement(DOCMAN + "ParentID", node.ParentId),
            new XElement(DOCMAN + "Permissions",
                new XElement(DOCMAN + "AddItemsPermission", "true"),
                new XElement(DOCMAN + "DeletePermission", "true"),
                new XElement(DOCMAN + "SeeContentsPermission", "true"),
                new XElement(DOCMAN + "SeePermission", "true")),
            new XElement(DOCMAN + "Type", node.Type),
            container ? null : new XElement(DOCMAN + "VersionInfo",
                new XElement(DOCMAN + "AdvancedVersionControl", "false"),
                new XElement(DOCMAN + "VersionNum", 1),
                new XElement(DOCMAN + "Versions",
                    new XElement(DOCMAN + "FileName", node.FileName),
                    new XElement(DOCMAN + "FileType", Path.GetExtension(node.FileName ?? string.Empty).TrimStart('.')),
                    new XElement(DOCMAN + "VerMajor", 0),
                    new XElement(DOCMAN + "VerMinor", 0))),
            new XElement(DOCMAN + "VolumeID", VOLUME));
    }

    private static string? Text(XElement? parent, string local_name) =>
        parent?.Elements().FirstOrDefault(element => element.Name.LocalName == local_name)?.Value;

    private static long Long(XElement? parent, string local_name) =>
        long.TryParse(Text(parent, local_name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : 0;

    /// <summary>The SOAP envelope, and for an MTOM request its binary parts by Content-ID.</summary>
    private static async Task<(XDocument envelope, Dictionary<string, byte[]> parts)> ReadAsync(HttpRequest request)
    {
        using var buffer = new MemoryStream();
        await request.Body.CopyToAsync(buffer);
        var bytes = buffer.ToArray();
        var parts = new Dictionary<string, byte[]>();
        var content_type = MediaTypeHeaderValue.Parse(request.ContentType ?? "text/xml");
        if (!string.Equals(content_type.MediaType, "multipart/related", StringComparison.OrdinalIgnoreCase))
        {
            return (XDocument.Parse(Encoding.UTF8.GetString(bytes)), parts);
        }

        var boundary = Encoding.ASCII.GetBytes("--" + content_type.Parameters.First(parameter => parameter.Name == "boundary").Value!.Trim('"'));
        XDocument? envelope = null;
        var start = IndexOf(bytes, boundary, 0);
        while (start >= 0)
        {
            var part_start = start + boundary.Length;
            if (part_start + 1 < bytes.Length && bytes[part_start] == '-' && bytes[part_start + 1] == '-')
            {
                break;
            }
            var next = IndexOf(bytes, boundary, part_start);
            var headers_end = IndexOf(bytes, "\r\n\r\n"u8.ToArray(), part_start);
            var headers = Encoding.ASCII.GetString(bytes, part_start, headers_end - part_start);
            var content_start = headers_end + 4;
            var content = bytes[content_start..(next - 2)];
            var content_id = headers.Split("\r\n").FirstOrDefault(line => line.StartsWith("Content-ID:", StringComparison.OrdinalIgnoreCase))?[11..].Trim().Trim('<', '>');
            // The first MIME part is always taken as the SOAP envelope, whatever the start
            // parameter names. Under multipart/related, the root is the part named by start, and
            // only when start is absent is it the first part.
            if (envelope is null)
            {
                envelope = XDocument.Parse(Encoding.UTF8.GetString(content));
            }
            else if (content_id is not null)
            {
                parts[content_id] = content;
            }
            start = next;
        }
        return (envelope!, parts);
    }

    private static int IndexOf(byte[] data, byte[] pattern, int from) => data.AsSpan(from).IndexOf(pattern) is var index and >= 0 ? from + index : -1;

    private static async Task WriteAsync(HttpResponse response, XElement? header, XElement body, bool mtom)
    {
        var envelope = new XElement(SOAP + "Envelope", new XAttribute(XNamespace.Xmlns + "s", SOAP.NamespaceName),
            header is null ? null : new XElement(SOAP + "Header", header), new XElement(SOAP + "Body", body));
        var xml = envelope.ToString(SaveOptions.DisableFormatting);
        if (!mtom)
        {
            response.ContentType = "text/xml; charset=utf-8";
            await response.WriteAsync(xml);
            return;
        }

        // The content service's binding reads MTOM: the envelope goes as the XOP root part.
        const string boundary = "cws-stand-in-boundary";
        response.ContentType = $"multipart/related; type=\"application/xop+xml\"; boundary=\"{boundary}\"; start=\"<root>\"; start-info=\"text/xml\"";
        await response.WriteAsync($"--{boundary}\r\nContent-ID: <root>\r\nContent-Transfer-Encoding: 8bit\r\n" +
            $"Content-Type: application/xop+xml;charset=utf-8;type=\"text/xml\"\r\n\r\n{xml}\r\n--{boundary}--\r\n");
    }

    private static async Task WriteFaultAsync(HttpResponse response, string code, string message)
    {
        response.StatusCode = StatusCodes.Status500InternalServerError;
        response.ContentType = "text/xml; charset=utf-8";
        var envelope = new XElement(SOAP + "Envelope", new XAttribute(XNamespace.Xmlns + "s", SOAP.NamespaceName),
            new XElement(SOAP + "Body", new XElement(SOAP + "Fault",
                new XElement("faultcode", new XAttribute(XNamespace.Xmlns + "a", CORE.NamespaceName), code),
                new XElement("faultstring", message))));
        await response.WriteAsync(envelope.ToString(SaveOptions.DisableFormatting));
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
