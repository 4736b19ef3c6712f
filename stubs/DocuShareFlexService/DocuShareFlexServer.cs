// Stand-in for a DocuShare Flex server's XML API, which cannot be reached from here. It serves, on 127.0.0.1 under
// /docushare/ (the Service URL; the connector adds the API's xcm/v1/shadow/ root), the calls 237's connector makes to store a document and find it again:
// - POST falcon/object: a multipart body with the XML "request" (<request><objects><object class= classType=>, its
//   property groups such as <...Displayable><title>, <...Containable><parent>) and the file ("content"); the document
//   is kept with every property the request gives, under a new handle, and the answer is <objects><object handle=>;
// - POST falcon/search/database: a <query> whose <where> holds <eq>/<ne> conditions (fieldName, value; * as a
//   wildcard in values) and an optional <scope> (the ancestor folder); the answer is <found><objects> with the stored
//   documents that match, each with its Displayable, Containable and ContentBearing groups;
// - GET object/{handle}/falcon/children: the stored documents whose parent is that folder, in the same <found> form.
// Every call needs the HTTP Basic credentials the server was started with; others get 401 and an <error> body. Calls
// the stand-in does not serve (the class schema, ...) get 404 with an <error> body.
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.DocuShareFlexService;

public sealed class DocuShareFlexServer : IAsyncDisposable
{
    /// <summary>A stored document: its handle, class type, properties ("Group/name" to value), file name and bytes.</summary>
    public record StoredDocument(string Handle, string ClassType, IReadOnlyDictionary<string, string> Properties, string FileName, byte[] Content)
    {
        public string? Property(string group, string name) =>
            Properties.FirstOrDefault(p => p.Key.EndsWith(group + "/" + name, StringComparison.Ordinal)).Value;
    }

    private readonly WebApplication _app;
    private readonly string _authorization;
    private int _nextHandle = 1;

    public List<StoredDocument> Documents { get; } = new();

    /// <summary>The connector's Service URL: the API root, ending in a slash.</summary>
    public string ServiceUrl { get; private set; } = string.Empty;

    private DocuShareFlexServer(string user_name, string password)
    {
        _authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes($"{user_name}:{password}"));

        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.Use(async (context, next) =>
        {
            if (context.Request.Headers.Authorization.ToString() != _authorization)
            {
                await Error(StatusCodes.Status401Unauthorized, "Invalid user name or password").ExecuteAsync(context);
                return;
            }
            await next(context);
        });
        _app.MapPost("/docushare/xcm/v1/shadow/falcon/object", CreateObject);
        _app.MapPost("/docushare/xcm/v1/shadow/falcon/search/database", Search);
        _app.MapGet("/docushare/xcm/v1/shadow/object/{handle}/falcon/children", (string handle) =>
            Found(Documents.Where(d => d.Property("Containable", "parent") == handle)));
        _app.MapFallback(() => Error(StatusCodes.Status404NotFound, "Not found"));
    }

    private async Task<IResult> CreateObject(HttpRequest request)
    {
        var form = await request.ReadFormAsync();
        var file = form.Files.GetFile("content");
        if (!form.TryGetValue("request", out var request_xml) || file == null)
        {
            return Error(StatusCodes.Status400BadRequest, "A request and a content part are required");
        }

        var element = XDocument.Parse(request_xml.ToString()).Descendants("object").First();
        var properties = new Dictionary<string, string>();
        foreach (var group in element.Elements())
        {
            foreach (var value in group.Elements().Where(e => !e.HasElements))
            {
                properties[group.Name.LocalName + "/" + value.Name.LocalName] = value.Value;
            }
            if (!group.HasElements)
            {
                properties[group.Name.LocalName] = group.Value;
            }
        }

        using var content = new MemoryStream();
        await file.CopyToAsync(content);
        var handle = $"Document-{_nextHandle++}";
        Documents.Add(new StoredDocument(handle, (string?)element.Attribute("classType") ?? "", properties, file.FileName, content.ToArray()));

        return Xml($"<objects><object handle=\"{handle}\" class=\"com.xerox.xcm.falcon.Document\"/></objects>");
    }

    private async Task<IResult> Search(HttpRequest request)
    {
        using var reader = new StreamReader(request.Body);
        var query = XDocument.Parse(await reader.ReadToEndAsync()).Root!;
        var conditions = query.Element("where")?.Descendants().Where(e => e.Name.LocalName is "eq" or "ne")
            .Select(e => (Equal: e.Name.LocalName == "eq", Field: (string?)e.Element("fieldName") ?? "", Value: (string?)e.Element("value") ?? ""))
            .ToList() ?? [];
        var ancestor = (string?)query.Element("scope")?.Element("value");

        var found = Documents.Where(d => string.IsNullOrEmpty(ancestor) || d.Property("Containable", "parent") == ancestor)
            .Where(d => conditions.All(c => Matches(FieldValue(d, c.Field), c.Value) == c.Equal));

        return Found(found);
    }

    private static IResult Found(IEnumerable<StoredDocument> found)
    {
        var objects = string.Concat(found.Select(d =>
            $"<object handle=\"{d.Handle}\" class=\"com.xerox.xcm.falcon.Document\" classType=\"{SecurityElement.Escape(d.ClassType)}\">" +
            $"<Displayable><title>{SecurityElement.Escape(d.Property("Displayable", "title") ?? "")}</title></Displayable>" +
            $"<Containable><parent>{SecurityElement.Escape(d.Property("Containable", "parent") ?? "")}</parent></Containable>" +
            $"<ContentBearing><filename>{SecurityElement.Escape(d.FileName)}</filename><sizeInBytes>{d.Content.Length}</sizeInBytes></ContentBearing>" +
            "</object>"));
        return Xml($"<found><objects>{objects}</objects></found>");
    }

    /// <summary>The value a condition's field names: className, mixinName, or a property path ("...Displayable/title").</summary>
    private static string? FieldValue(StoredDocument document, string field) => field switch
    {
        "className" => "com.xerox.xcm.falcon.Document",
        "mixinName" => null,
        _ => field.Split('/') is [var group, var name] ? document.Property(group.Split('.').Last(), name) : null,
    };

    private static bool Matches(string? actual, string pattern) =>
        actual != null && Regex.IsMatch(actual, "^" + Regex.Escape(pattern).Replace(@"\*", ".*") + "$", RegexOptions.IgnoreCase);

    private static IResult Xml(string body) => Results.Content("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + body, "application/xml");

    private static IResult Error(int status, string message) =>
        Results.Content($"<?xml version=\"1.0\" encoding=\"UTF-8\"?><error errorCode=\"{status}\"><friendlyMsg>{SecurityElement.Escape(message)}</friendlyMsg></error>",
            "application/xml", Encoding.UTF8, status);

    public static async Task<DocuShareFlexServer> StartAsync(string user_name, string password)
    {
        var server = new DocuShareFlexServer(user_name, password);
        await server._app.StartAsync();
        server.ServiceUrl = server._app.Urls.First() + "/docushare/";
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
