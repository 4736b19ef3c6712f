// Stand-in for a WebDAV server (none is served as a package for .NET): serves a folder on 127.0.0.1 with the
// methods the WebDAV connector (196) calls: PROPFIND (depth 0 and 1), MKCOL, PUT, GET and PROPPATCH (the properties
// set are kept and answered by PROPFIND), behind Basic authentication with one user.
using System.Net;
using System.Security;
using System.Text;
using System.Xml;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.WebDavServer;

public sealed class WebDavServer : IAsyncDisposable
{
    private readonly string _root;
    private readonly string _credentials;
    private readonly Dictionary<string, Dictionary<string, string>> _properties = new(StringComparer.Ordinal);
    private readonly WebApplication _app;

    public WebDavServer(string root_folder, string user_name, string password)
    {
        _root = Path.GetFullPath(root_folder);
        _credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{user_name}:{password}"));

        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.Run(HandleAsync);
    }

    /// <summary>The server's address, e.g. http://127.0.0.1:41234 (known once started).</summary>
    public string BaseAddress { get; private set; } = string.Empty;

    public async Task StartAsync()
    {
        await _app.StartAsync();
        BaseAddress = _app.Urls.First().TrimEnd('/');
    }

    public async ValueTask DisposeAsync()
    {
        await _app.StopAsync();
        await _app.DisposeAsync();
    }

    private string LocalPath(string request_path)
    {
        var relative = Uri.UnescapeDataString(request_path).Trim('/');
        var full = Path.GetFullPath(Path.Combine(_root, relative));
        if (!full.StartsWith(_root, StringComparison.Ordinal))
            throw new UnauthorizedAccessException(request_path);
        return full;
    }

    private async Task HandleAsync(HttpContext context)
    {
        var request = context.Request;
        var response = context.Response;

        if (request.Headers.Authorization.ToString() != "Basic " + _credentials)
        {
            response.StatusCode = (int)HttpStatusCode.Unauthorized;
            response.Headers.WWWAuthenticate = "Basic realm=\"webdav\"";
            return;
        }

        var path = LocalPath(request.Path.Value ?? "/");
        switch (request.Method)
        {
            case "PROPFIND":
                await PropFindAsync(context, path);
                break;
            case "MKCOL":
                // MKCOL here creates any missing parent folders and answers 201 even when the
                // folder already exists, whereas a WebDAV server per RFC 4918 answers 409 Conflict
                // when a parent collection is missing and 405 when the resource already exists.
                Directory.CreateDirectory(path);
                response.StatusCode = (int)HttpStatusCode.Created;
                break;
            case "PUT":
                await using (var file = File.Create(path))
                {
                    await request.Body.CopyToAsync(file);
                }
                response.StatusCode = (int)HttpStatusCode.Created;
                break;
            case "GET":
                if (!File.Exists(path))
                {
                    response.StatusCode = (int)HttpStatusCode.NotFound;
                    break;
                }
                var content = await File.ReadAllBytesAsync(path);
                response.ContentLength = content.Length;
                await response.Body.WriteAsync(content);
                break;
            case "PROPPATCH":
                await PropPatchAsync(context, path);
                break;
            default:
                response.StatusCode = (int)HttpStatusCode.MethodNotAllowed;
                break;
        }
    }

    private async Task PropFindAsync(HttpContext context, string path)
    {
        if (!File.Exists(path) && !Directory.Exists(path))
        {
            context.Response.StatusCode = (int)HttpStatusCode.NotFound;
            return;
        }

        var entries = new List<string> { path };
        // Only a Depth of exactly 1 lists a folder's children, so a missing Depth header is
        // treated here as depth 0, whereas RFC 4918 treats it as infinity; the body's requested
        // property list is never read either, so every answer carries the same displayname,
        // resourcetype and, when set, ishidden.
        if (Directory.Exists(path) && context.Request.Headers["Depth"] == "1")
            entries.AddRange(Directory.EnumerateFileSystemEntries(path).OrderBy(entry => entry, StringComparer.Ordinal));

        var body = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><d:multistatus xmlns:d=\"DAV:\">");
        foreach (var entry in entries)
        {
            var is_collection = Directory.Exists(entry);
            var relative = Path.GetRelativePath(_root, entry).Replace('\\', '/');
            var href = BaseAddress + "/" + (relative == "." ? string.Empty : string.Join('/', relative.Split('/').Select(Uri.EscapeDataString)) + (is_collection ? "/" : string.Empty));
            var properties = _properties.GetValueOrDefault(entry) ?? [];

            body.Append("<d:response><d:href>").Append(SecurityElement.Escape(href)).Append("</d:href><d:propstat><d:prop>");
            body.Append("<d:displayname>").Append(SecurityElement.Escape(properties.GetValueOrDefault("displayname") ?? Path.GetFileName(entry.TrimEnd('/')))).Append("</d:displayname>");
            body.Append(is_collection ? "<d:resourcetype><d:collection/></d:resourcetype>" : "<d:resourcetype/>");
            if (properties.TryGetValue("ishidden", out var hidden))
                body.Append("<d:ishidden>").Append(SecurityElement.Escape(hidden)).Append("</d:ishidden>");
            body.Append("</d:prop><d:status>HTTP/1.1 200 OK</d:status></d:propstat></d:response>");
        }
        body.Append("</d:multistatus>");

        context.Response.StatusCode = 207;
        context.Response.ContentType = "application/xml; charset=utf-8";
        await context.Response.WriteAsync(body.ToString());
    }

    private async Task PropPatchAsync(HttpContext context, string path)
    {
        if (!File.Exists(path) && !Directory.Exists(path))
        {
            context.Response.StatusCode = (int)HttpStatusCode.NotFound;
            return;
        }

        var request_body = new MemoryStream();
        await context.Request.Body.CopyToAsync(request_body);
        request_body.Position = 0;
        var xml = new XmlDocument();
        xml.Load(request_body);
        var ns = new XmlNamespaceManager(xml.NameTable);
        ns.AddNamespace("d", "DAV:");

        var properties = _properties.TryGetValue(path, out var existing) ? existing : _properties[path] = new Dictionary<string, string>();
        var body = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><d:multistatus xmlns:d=\"DAV:\"><d:response><d:href>")
            .Append(SecurityElement.Escape(context.Request.Path.Value)).Append("</d:href>");
        // Only set instructions are applied here; remove instructions in the PROPPATCH body are
        // ignored and leave the property in place, whereas RFC 4918 removes it.
        foreach (XmlNode property in xml.SelectNodes("/d:propertyupdate/d:set/d:prop/*", ns)!)
        {
            properties[property.LocalName] = property.InnerText;
            body.Append("<d:propstat><d:prop><d:").Append(property.LocalName).Append("/></d:prop><d:status>HTTP/1.1 200 OK</d:status></d:propstat>");
        }
        body.Append("</d:response></d:multistatus>");

        context.Response.StatusCode = 207;
        context.Response.ContentType = "application/xml; charset=utf-8";
        await context.Response.WriteAsync(body.ToString());
    }
}
