// Stand-in for a DocuShare server's HTTP/XML interface, which cannot be reached from here. It serves, on 127.0.0.1
// under /dscgi/ds.py/ (the connector's Server setting is the server's base URL), the calls 244's connector makes to
// log in, store a document and find it again:
// - POST LOGIN: an <authorization> body (username, password, domain); the user the server was started with gets 200
//   with the DocuShare-user / DocuShare-handle headers and a session cookie (Set-Cookie), others 401;
// - POST APPLYUPLOAD/{parent}[/{class}]: a multipart body with one part per property (parent, title, author, ...,
//   custom property names) and the file ("file1"); the document is kept with every property given, under a new
//   handle "File-N", and the answer (201) is <document><handle><dsref handle=/></handle></document>;
// - POST PROPPATCH/{handle}: a <propertyupdate> whose values are set on the stored document (207);
// - POST PROPFIND[/{handle}]: a <propfind> naming properties; "schemata" answers the class schemas (File, Collection),
//   else the object (Depth 0) or it and its children (Depth 1), in a <multistatus>;
// - POST SEARCH: a <searchrequest> whose <where> holds <op type="and|or"> groups of <cond type="eq|contains" prop=>
//   conditions (entitytype names the class; * is a wildcard in eq values); the stored documents and their parent
//   collections that match, in a <multistatus>.
// Every call but LOGIN needs the session cookie; others get 401.
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.DocuShareService;

public sealed class DocuShareServer : IAsyncDisposable
{
    /// <summary>A stored document: its handle, class, properties (name to value), file name and bytes.</summary>
    public record StoredDocument(string Handle, string ClassName, Dictionary<string, string> Properties, string FileName, byte[] Content)
    {
        public string? Property(string name) => Properties.TryGetValue(name, out var value) ? value : null;
    }

    private const string API = "/dscgi/ds.py/";
    private readonly WebApplication _app;
    private readonly string _userName;
    private readonly string _password;
    private readonly string _session = "DSSESSION=" + Guid.NewGuid().ToString("N");
    private int _nextHandle = 1;

    public List<StoredDocument> Documents { get; } = new();

    /// <summary>The connector's Server setting: the server's base URL.</summary>
    public string ServerUrl { get; private set; } = string.Empty;

    private DocuShareServer(string user_name, string password)
    {
        _userName = user_name;
        _password = password;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.MapPost(API + "LOGIN", Login);
        _app.Use(async (context, next) =>
        {
            if (!context.Request.Path.StartsWithSegments(API + "LOGIN") && !context.Request.Headers.Cookie.ToString().Contains(_session))
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                return;
            }
            await next(context);
        });
        _app.MapPost(API + "APPLYUPLOAD/{parent}/{class_name?}", Upload);
        _app.MapPost(API + "PROPPATCH/{handle}", PropPatch);
        _app.MapPost(API + "PROPFIND/{handle?}", PropFind);
        _app.MapPost(API + "SEARCH", Search);
    }

    public static async Task<DocuShareServer> StartAsync(string user_name, string password)
    {
        var server = new DocuShareServer(user_name, password);
        await server._app.StartAsync();
        server.ServerUrl = server._app.Urls.First();
        return server;
    }

    private static async Task<XElement> Body(HttpRequest request) => XElement.Parse(await new StreamReader(request.Body).ReadToEndAsync());

    private async Task<IResult> Login(HttpContext context)
    {
        var body = await Body(context.Request);
        if (body.Element("username")?.Value != _userName || body.Element("password")?.Value != _password)
            return Results.StatusCode(StatusCodes.Status401Unauthorized);

        context.Response.Headers["DocuShare-user"] = _userName;
        context.Response.Headers["DocuShare-handle"] = "User-1";
        context.Response.Headers["Set-Cookie"] = _session;
        return Results.Ok();
    }

    private async Task<IResult> Upload(HttpRequest request, string parent, string? class_name)
    {
        var form = await request.ReadFormAsync();
        var file = form.Files.GetFile("file1");
        if (file == null)
            return Results.StatusCode(StatusCodes.Status400BadRequest);

        var properties = form.Where(p => p.Key != "file1").ToDictionary(p => p.Key, p => p.Value.ToString());
        properties["parent"] = parent;
        using var content = new MemoryStream();
        await file.CopyToAsync(content);
        var document = new StoredDocument($"File-{_nextHandle++}", class_name ?? "File", properties, file.FileName, content.ToArray());
        lock (Documents)
            Documents.Add(document);

        var answer = new XElement("document", new XElement("handle", new XElement("dsref", new XAttribute("handle", document.Handle))));
        return Results.Text(answer.ToString(), "text/xml", Encoding.UTF8, StatusCodes.Status201Created);
    }

    private async Task<IResult> PropPatch(HttpRequest request, string handle)
    {
        var body = await Body(request);
        var document = Documents.FirstOrDefault(d => d.Handle == handle);
        if (document != null)
        {
            foreach (var value in body.Elements().Where(e => e.Name != "custom"))
                document.Properties[value.Name.LocalName] = value.Value;
            foreach (var custom in body.Elements("custom"))
                document.Properties[custom.Element("PropertyName")?.Value ?? ""] = custom.Element("PropertyValue")?.Value ?? "";
        }
        return MultiStatus([]);
    }

    private async Task<IResult> PropFind(HttpRequest request, string? handle)
    {
        var names = (await Body(request)).Descendants("name").Select(n => n.Value).ToList();
        if (names.Contains("schemata"))
        {
            var schemata = new XElement("schemata",
                Schema("File", "Document", "title", "author", "summary", "description", "keywords"),
                Schema("Collection", "Collection", "title", "summary", "description"));
            return MultiStatus([new XElement("prop", schemata)]);
        }

        handle ??= "Server";
        var objects = new List<XElement>();
        var document = Documents.FirstOrDefault(d => d.Handle == handle);
        if (document != null)
            objects.Add(DocumentProp(document, names));
        else
        {
            objects.Add(CollectionProp(handle));
            if (request.Headers["Depth"] == "1")
                objects.AddRange(Documents.Where(d => d.Property("parent") == handle).Select(d => DocumentProp(d, names)));
        }
        return MultiStatus(objects);
    }

    private static XElement Schema(string name, string base_class, params string[] properties) =>
        new("classschema", new XAttribute("name", name), new XAttribute("baseclass", base_class), new XAttribute("customtype", "false"),
            properties.Select(p => new XElement("propschema", new XAttribute("name", p), new XAttribute("type", "string"), new XAttribute("system", "true"))));

    private async Task<IResult> Search(HttpRequest request)
    {
        var body = await Body(request);
        var selected = body.Element("select")?.Elements("prop").Select(p => p.Value).ToList() ?? [];
        string root = body.Element("from")?.Value ?? "";
        int max = int.TryParse(body.Element("maxresults")?.Value, out int m) && m > 0 ? m : int.MaxValue;
        var where = body.Element("where")?.Elements("op").ToList() ?? [];

        var candidates = Documents.Select(d => (Type: "Document", Values: DocumentValues(d), Prop: DocumentProp(d, selected)))
            .Concat(Documents.Select(d => d.Property("parent")).Distinct().Select(h => (Type: "Collection", Values: new Dictionary<string, string> { ["handle"] = h!, ["displayname"] = h! }, Prop: CollectionProp(h!))));
        var found = candidates.Where(c => (root == "" || c.Values.GetValueOrDefault("parent") == root) && where.All(op => Matches(op, c.Type, c.Values)))
            .Take(max).Select(c => c.Prop).ToList();
        return MultiStatus(found);
    }

    private static Dictionary<string, string> DocumentValues(StoredDocument document)
    {
        var values = new Dictionary<string, string>(document.Properties, StringComparer.OrdinalIgnoreCase)
        {
            ["handle"] = document.Handle,
            ["displayname"] = document.Property("title") ?? document.FileName,
            ["document"] = document.FileName,
            ["content"] = Encoding.UTF8.GetString(document.Content)
        };
        return values;
    }

    /// <summary>An and/or group, or a condition: entitytype tests the class (a document also answers to "Document").</summary>
    private static bool Matches(XElement element, string type, Dictionary<string, string> values)
    {
        if (element.Name == "op")
        {
            var children = element.Elements().ToList();
            if (children.Count == 0)
                return true;
            return element.Attribute("type")?.Value == "or" ? children.Any(c => Matches(c, type, values)) : children.All(c => Matches(c, type, values));
        }

        string property = element.Attribute("prop")?.Value ?? "";
        string expected = element.Value;
        string actual = property == "entitytype" ? type : values.GetValueOrDefault(property) ?? "";
        if (element.Attribute("type")?.Value == "contains")
            return actual.Contains(expected.Trim('*'), StringComparison.OrdinalIgnoreCase);
        return Regex.IsMatch(actual, "^" + Regex.Escape(expected).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
    }

    private static XElement Reference(string name, string handle) => new(name, new XElement("dsref", new XAttribute("handle", handle)));

    private static XElement CollectionProp(string handle) =>
        new("prop", new XElement("displayname", handle), Reference("handle", handle), new XElement("iscollection", "true"));

    private static XElement DocumentProp(StoredDocument document, IEnumerable<string> names)
    {
        var prop = new XElement("prop",
            new XElement("displayname", document.Property("title") ?? document.FileName),
            Reference("handle", document.Handle),
            Reference("parents", document.Property("parent") ?? ""),
            new XElement("iscollection", "false"),
            new XElement("getcontenttype", "application/octet-stream"));
        foreach (string name in names.Where(n => !prop.Elements(n).Any() && document.Properties.ContainsKey(n) && n != "parent"))
            prop.Add(new XElement(name, document.Properties[name]));
        return prop;
    }

    private static IResult MultiStatus(IEnumerable<XElement> props)
    {
        var answer = new XElement("multistatus", props.Select(p =>
            new XElement("response", new XElement("propstat", p, new XElement("status", "HTTP/1.1 200 OK")))));
        return Results.Text(answer.ToString(), "text/xml", Encoding.UTF8, StatusCodes.Status207MultiStatus);
    }

    public async ValueTask DisposeAsync()
    {
        await _app.StopAsync();
        await _app.DisposeAsync();
    }
}
