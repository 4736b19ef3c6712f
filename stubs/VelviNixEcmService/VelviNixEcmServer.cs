// Stand-in for a VelviNix ECM server's CMIS browser binding, which cannot be reached from here. It serves, on 127.0.0.1,
// at browser/<repository>, the calls 184's ECM client (src/VelviNix/Ecm/Library/EcmClient.cs) makes to sign in, store
// a document with its fields and find it again; every call needs the Basic credentials it was started with (else 401
// and a {"message"} body):
// - GET ?cmisselector=repositoryInfo (the repository, its document view and the signed-in user); typeDefinition (the
//   document properties: precis, author, class, document date and a custom "ParcelNo"); classes; members; views;
//   viewFields&view= (the document view's fields: the document properties and the document id);
//   query&q=SELECT * FROM <view> [WHERE <field> =|<>|LIKE|>|<|>=|<= '<value>' (AND|OR ...)] (the stored documents that
//   match, as indexes of the document view; LIKE takes % as any text);
// - POST root (multipart): cmisaction=createDocument with propertyId[n]/propertyValue[n] pairs, index[n], noteTitle[n]/
//   noteText[n] and the file as "content": the document is kept under a new id (its document set id the same) and
//   answered as {"documentId","documentSetId"}; any other action gets 400.
// - GET content?documentId= (the stored file).
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.VelviNixEcmService;

public sealed class VelviNixEcmServer : IAsyncDisposable
{
    /// <summary>A stored document: its id, its properties as sent, its indexes and notes, and its file.</summary>
    public record StoredDocument(int DocumentId, Dictionary<string, string> Properties, List<string> Indexes, List<(string Title, string Text)> Notes,
        string FileName, byte[] Content);

    public const string DOCUMENT_VIEW = "Documents";

    private static readonly (string Id, string DisplayName, string Type, bool Required, bool Lookup)[] PROPERTIES =
    [
        ("cmis:precis", "Precis", "string", false, false),
        ("cmis:author", "Author", "string", false, false),
        ("cmis:classId", "Class", "id", true, true),
        ("cmis:documentDate", "Document Date", "datetime", false, false),
        ("ParcelNo", "Parcel No", "string", false, false),
    ];

    private readonly WebApplication _app;
    private readonly string _repository;
    private readonly string _authorization;
    private readonly string _username;
    private int _nextId = 1000;

    public List<StoredDocument> Documents { get; } = new();

    /// <summary>The classes the repository offers (id, abbreviation, name).</summary>
    public List<(int Id, string Abbrev, string Name)> Classes { get; } = [(12, "COR", "Correspondence"), (14, "RAT", "Rates")];

    /// <summary>The connector's Server setting.</summary>
    public string ServerUrl { get; private set; } = string.Empty;

    private VelviNixEcmServer(string repository, string username, string password)
    {
        _repository = repository;
        _username = username;
        _authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes($"{username}:{password}"));

        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.Use(async (context, next) =>
        {
            if (context.Request.Headers.Authorization.ToString() != _authorization)
            {
                await Results.Json(new { message = "Invalid username or password." }, statusCode: 401).ExecuteAsync(context);
                return;
            }
            await next(context);
        });
        _app.MapGet("/browser/{repository}", Read);
        _app.MapPost("/browser/{repository}/root", Write);
        _app.MapGet("/browser/{repository}/content", Content);
    }

    public static async Task<VelviNixEcmServer> StartAsync(string repository, string username, string password)
    {
        var server = new VelviNixEcmServer(repository, username, password);
        await server._app.StartAsync();
        server.ServerUrl = server._app.Urls.First();
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();

    private static IResult NotFound(string message) => Results.Json(new { message }, statusCode: 404);

    private IResult Read(string repository, HttpRequest request)
    {
        if (repository != _repository)
        {
            return NotFound($"Repository '{repository}' does not exist.");
        }

        var selector = request.Query["cmisselector"].ToString();
        switch (selector)
        {
            case "repositoryInfo":
                return Results.Json(new { repositoryId = _repository, documentViewName = DOCUMENT_VIEW, user = new { id = 5, name = _username } });

            case "typeDefinition":
                var definitions = new JsonObject();
                foreach (var property in PROPERTIES)
                {
                    definitions[property.Id] = new JsonObject
                    {
                        ["displayName"] = property.DisplayName, ["propertyType"] = property.Type, ["required"] = property.Required,
                        ["lookup"] = property.Lookup, ["maxLength"] = 255,
                    };
                }
                return Results.Json(new JsonObject { ["id"] = "cmis:document", ["propertyDefinitions"] = definitions });

            case "classes":
                return Results.Json(Classes.Select(c => new { id = c.Id, abbrev = c.Abbrev, name = c.Name }));

            case "members":
                return Results.Json(new[] { new { id = 5, name = _username } });

            case "views":
                return Results.Json(new[] { new { name = DOCUMENT_VIEW, displayName = "Documents" } });

            case "viewFields":
                if (request.Query["view"] != DOCUMENT_VIEW)
                {
                    return NotFound($"View '{request.Query["view"]}' does not exist.");
                }
                return Results.Json(PROPERTIES.Select(p => new { name = p.Id, queryName = p.Id, caption = p.DisplayName, level = 1, type = p.Type == "datetime" ? "FieldDate" : "FieldText" })
                    .Append(new { name = "cmis:documentId", queryName = "cmis:documentId", caption = "Document ID", level = 1, type = "FieldLong" }));

            case "query":
                return Query(request.Query["q"].ToString());

            default:
                return NotFound($"Selector '{selector}' is not served.");
        }
    }

    /// <summary>SELECT * FROM view [WHERE condition ((AND|OR) condition)*]: conditions are read left to right.</summary>
    private IResult Query(string query)
    {
        var match = Regex.Match(query, @"^\s*SELECT\s+\*\s+FROM\s+(\S+)(?:\s+WHERE\s+(.+))?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        if (!match.Success)
        {
            return Results.Json(new { message = $"Invalid query: {query}" }, statusCode: 400);
        }
        if (match.Groups[1].Value != DOCUMENT_VIEW)
        {
            return NotFound($"View '{match.Groups[1].Value}' does not exist.");
        }

        var conditions = Regex.Matches(match.Groups[2].Value,
            @"(?:^|\s+(AND|OR)\s+)([\w:]+)\s*(=|<>|>=|<=|>|<|LIKE)\s*'((?:\\.|[^'\\])*)'", RegexOptions.IgnoreCase);
        var results = Documents.Where(document =>
        {
            var selected = true;
            foreach (Match condition in conditions)
            {
                var holds = Holds(document, condition.Groups[2].Value, condition.Groups[3].Value.ToUpperInvariant(), Regex.Unescape(condition.Groups[4].Value));
                selected = condition.Groups[1].Value.Equals("OR", StringComparison.OrdinalIgnoreCase) ? selected || holds : (condition.Index == 0 ? holds : selected && holds);
            }
            return selected;
        });

        return Results.Json(new
        {
            results = results.Select(document => new
            {
                url = $"{DOCUMENT_VIEW}/{document.DocumentId}",
                description = document.Properties.GetValueOrDefault("cmis:precis") ?? document.FileName,
                viewName = DOCUMENT_VIEW,
                level = 1,
                fields = Fields(document).Select(field => new { name = field.Key, caption = field.Key, value = field.Value }),
            })
        });
    }

    private static Dictionary<string, string> Fields(StoredDocument document) =>
        new(document.Properties) { ["cmis:documentId"] = document.DocumentId.ToString() };

    private static bool Holds(StoredDocument document, string field, string op, string value)
    {
        var actual = Fields(document).GetValueOrDefault(field) ?? "";
        var compared = string.Compare(actual, value, StringComparison.OrdinalIgnoreCase);
        return op switch
        {
            "LIKE" => Regex.IsMatch(actual, "^" + string.Join(".*", value.Split('%').Select(Regex.Escape)) + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline),
            "<>" => compared != 0,
            ">" => compared > 0,
            "<" => compared < 0,
            ">=" => compared >= 0,
            "<=" => compared <= 0,
            _ => compared == 0,
        };
    }

    private async Task<IResult> Write(string repository, HttpRequest request)
    {
        if (repository != _repository)
        {
            return NotFound($"Repository '{repository}' does not exist.");
        }

        var form = await request.ReadFormAsync();
        if (form["cmisaction"] != "createDocument")
        {
            return Results.Json(new { message = $"Action '{form["cmisaction"]}' is not served." }, statusCode: 400);
        }

        var properties = new Dictionary<string, string>();
        for (var n = 0; form.ContainsKey($"propertyId[{n}]"); n++)
        {
            var id = form[$"propertyId[{n}]"].ToString();
            if (PROPERTIES.All(p => p.Id != id))
            {
                return Results.Json(new { message = $"Property '{id}' is not defined for cmis:document." }, statusCode: 400);
            }
            properties[id] = form[$"propertyValue[{n}]"].ToString();
        }
        foreach (var required in PROPERTIES.Where(p => p.Required && !properties.ContainsKey(p.Id)))
        {
            return Results.Json(new { message = $"Property '{required.Id}' is required." }, statusCode: 400);
        }

        var indexes = Enumerable.Range(0, int.MaxValue).TakeWhile(n => form.ContainsKey($"index[{n}]")).Select(n => form[$"index[{n}]"].ToString()).ToList();
        var notes = Enumerable.Range(0, int.MaxValue).TakeWhile(n => form.ContainsKey($"noteTitle[{n}]"))
            .Select(n => (form[$"noteTitle[{n}]"].ToString(), form[$"noteText[{n}]"].ToString())).ToList();

        var file = form.Files["content"];
        byte[] content = [];
        if (file != null)
        {
            using var stream = new MemoryStream();
            await file.CopyToAsync(stream);
            content = stream.ToArray();
        }

        var document = new StoredDocument(Interlocked.Increment(ref _nextId), properties, indexes, notes, file?.FileName ?? "", content);
        Documents.Add(document);

        return Results.Json(new { documentId = document.DocumentId, documentSetId = document.DocumentId });
    }

    private IResult Content(string repository, int documentId)
    {
        var document = Documents.FirstOrDefault(d => d.DocumentId == documentId);
        return document == null ? NotFound($"Document {documentId} does not exist.") : Results.File(document.Content, "application/octet-stream", document.FileName);
    }
}
