// Stand-in for the ZalsaRen Affinity practice-management service (its XML web API), which cannot be reached from
// here. It serves the calls 124's connector makes through 095's client, on 127.0.0.1, under <base>/TAffinity/:
// GET ListDocumentTypes lists the document types it holds; GET ListPhonebook and GET SearchPhoneBook/{params}
// answer the phone book (suppliers and other contacts), the search matching each given field by "contains"; POST
// CreateDocument/{params} records the uploaded file with the document profile fields sent in the path. Parameters
// travel as one path segment "KEY=value&KEY=value", each value with the service's reserved-character tokens ({FS},
// {Q}, ...). Each call must carry Basic credentials of DES-encrypted (key "Affinity", one 8-byte block, hex) user
// name and password; others get 401.
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.ZalsaRenAffinityService;

public sealed class AffinityServer : IAsyncDisposable
{
    public record PhoneBookEntry(int NName, string Code, string FullName, string Address, string Suburb, string State, string PostCode, string WorkPhone = "");

    public record DocumentType(string Code, string Description);

    public record StoredDocument(IReadOnlyDictionary<string, string> Fields, byte[] Content);

    private static readonly (string Token, string Value)[] RESERVED =
        [("{H}", "#"), ("{P}", "%"), ("{amp}", "&"), ("{Q}", "?"), ("{FS}", "/"), ("{BS}", @"\")];

    private readonly List<PhoneBookEntry> _phone_book = new();
    private readonly List<DocumentType> _document_types = new();
    private readonly WebApplication _app;
    private readonly string _username;
    private readonly string _password;

    public string BaseUrl { get; private set; } = string.Empty;

    public List<string> Requests { get; } = new();

    public List<StoredDocument> Documents { get; } = new();

    private AffinityServer(string username, string password)
    {
        _username = username;
        _password = password;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.MapGet("/TAffinity/ListDocumentTypes/{**parameters}", (HttpContext c) => Authorised(c, _ =>
            Xml(new XElement("ListDocumentTypes", Page(_document_types.Count),
                _document_types.Select(t => new XElement("Documenttype", new XElement("Code", t.Code), new XElement("Description", t.Description)))))));
        _app.MapGet("/TAffinity/ListPhonebook/{**parameters}", (HttpContext c) => Authorised(c, _ => PhoneBook(_phone_book)));
        _app.MapGet("/TAffinity/SearchPhoneBook/{**parameters}", (HttpContext c) => Authorised(c, parameters =>
        {
            // Each field given (other than paging and the search method) must be contained in the entry's value.
            var fields = parameters.Where(p => p.Key is not ("PAGE" or "FETCHROWS" or "SEARCHMETHOD")).ToList();
            return PhoneBook(_phone_book.Where(entry => fields.All(f => Value(entry, f.Key)?.Contains(f.Value, StringComparison.OrdinalIgnoreCase) == true)).ToList());
        }));
        _app.MapPost("/TAffinity/CreateDocument/{**parameters}", (HttpContext c) => Authorised(c, parameters =>
        {
            using var content = new MemoryStream();
            c.Request.Body.CopyToAsync(content).GetAwaiter().GetResult();
            if (content.Length == 0)
            {
                return Xml(new XElement("CreateDocument", new XElement("Response", "false"), new XElement("ErrorMessage", "No document content")));
            }
            lock (Documents) Documents.Add(new StoredDocument(parameters, content.ToArray()));
            return Xml(new XElement("CreateDocument", new XElement("Response", "true")));
        }));
    }

    public void Add(PhoneBookEntry entry) => _phone_book.Add(entry);

    public void Add(DocumentType type) => _document_types.Add(type);

    private static string? Value(PhoneBookEntry entry, string key) => key switch
    {
        "CODE" => entry.Code,
        "FULLNAME" => entry.FullName,
        "ADDRESS" => entry.Address,
        "SUBURB" => entry.Suburb,
        "STATE_CNST" or "STATE_EQ" => entry.State,
        "POSTCODE" => entry.PostCode,
        "SEARCHKEY" => entry.FullName.ToUpperInvariant(),
        _ => null
    };

    private static IResult PhoneBook(IReadOnlyList<PhoneBookEntry> entries) =>
        Xml(new XElement("ListPhoneBook", Page(entries.Count), entries.Select(e => new XElement("PhoneBook",
            new XElement("SearchKey", e.FullName.ToUpperInvariant()), new XElement("Name", e.FullName), new XElement("Suburb", e.Suburb),
            new XElement("WorkPhone", e.WorkPhone), new XElement("State", e.State), new XElement("PostCode", e.PostCode),
            new XElement("Code", e.Code), new XElement("Address", e.Address), new XElement("NName", e.NName)))));

    private static object[] Page(int count) => [new XAttribute("RecordCount", count), new XAttribute("PageCount", 1)];

    private static IResult Xml(XElement root) => Results.Text(root.ToString(SaveOptions.DisableFormatting), "application/xml", Encoding.UTF8);

    private IResult Authorised(HttpContext context, Func<Dictionary<string, string>, IResult> answer)
    {
        lock (Requests) Requests.Add(Uri.UnescapeDataString(context.Request.Path));
        string header = context.Request.Headers.Authorization.ToString();
        if (!header.StartsWith("Basic ", StringComparison.Ordinal))
        {
            return Results.StatusCode(401);
        }
        string[] pair = Encoding.ASCII.GetString(Convert.FromBase64String(header["Basic ".Length..])).Split(':');
        if (pair.Length != 2 || Decrypt(pair[0]) != Block(_username) || Decrypt(pair[1]) != Block(_password))
        {
            return Results.StatusCode(401);
        }
        return answer(Parameters(context.Request.RouteValues["parameters"] as string));
    }

    /// <summary>"KEY=value&amp;KEY=value" (URI-escaped, reserved characters as tokens) as a dictionary.</summary>
    private static Dictionary<string, string> Parameters(string? segment)
    {
        var parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (string pair in (segment ?? string.Empty).Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int equals = pair.IndexOf('=');
            string key = Uri.UnescapeDataString(equals < 0 ? pair : pair[..equals]);
            string value = equals < 0 ? string.Empty : Uri.UnescapeDataString(pair[(equals + 1)..]);
            parameters[key] = RESERVED.Aggregate(value, (current, r) => current.Replace(r.Token, r.Value));
        }
        return parameters;
    }

    /// <summary>The first 8 bytes of a credential (null-padded), the block the client encrypts.</summary>
    private static string Block(string credential) => Encoding.UTF8.GetString(Encoding.UTF8.GetBytes(credential.PadRight(9, '\0')), 0, 8);

    private static string? Decrypt(string hex)
    {
        try
        {
            using var des = DES.Create();
            des.Key = Encoding.UTF8.GetBytes("Affinity");
            byte[] block = Convert.FromHexString(hex);
            return Encoding.UTF8.GetString(des.DecryptEcb(block, PaddingMode.None));
        }
        catch (FormatException)
        {
            return null;
        }
        catch (CryptographicException)
        {
            return null;
        }
    }

    public static async Task<AffinityServer> StartAsync(string username, string password)
    {
        var server = new AffinityServer(username, password);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First();
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
