/*
 * Runs the Laserfiche connector's upload, search and sign-in check against a RepositoryStore kept
 * in a temp folder, and also uses the connector library's ConnectionPool directly. The constructor
 * creates the store's server folder and "Records" repository, adds the user that Connection signs
 * in as and an "Invoice" template, then points the process-wide root variable at the store so the
 * connector can find it. Dispose clears that variable again. Upload sends the name, parent path
 * and template as plain fields and the template values with their types. Tests then read
 * _repository to see the entries, field values and content that were stored.
 */
using Connectors.Tests.Shared;
using Laserfiche.RepositoryAccess;
using Laserfiche.RepositoryAccess.StandIn;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Search;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace Connectors.Records.Tests.Laserfiche;

/// <summary>
/// The Laserfiche connector's service side, loaded through its manifest, against the stand-in repository client
/// (stubs/Laserfiche.RepositoryAccess), whose servers are folders under LASERFICHE_SERVER_ROOT, named by the
/// connector's Server setting: a document uploaded with its template's field values is found again by a search.
/// </summary>
public sealed class LaserficheTests : IDisposable
{
    /// <summary>
    /// This is both the folder the store is created under and the Server setting; the connector
    /// finds a repository only when the two agree, as the "nowhere" case shows.
    /// </summary>
    private const string SERVER = "127.0.0.1";
    private readonly string _folder = Directory.CreateTempSubdirectory("laserfiche").FullName;
    private readonly RepositoryStore _repository;
    private readonly ServiceConnector _connector = new(typeof(PriraTor.Connectors.Laserfiche.Library.AuthenticationException), "Laserfiche");

    public LaserficheTests()
    {
        var root = Path.Combine(_folder, "servers");
        _repository = RepositoryStore.Create(root, SERVER, "Records");
        // Update changes the store's contents through s: here one user and one template.
        _repository.Update(s =>
        {
            s.Users.Add(new UserRecord { Name = "clerk", Password = "s3cret" });
            // Invoice Number is required, which the empty-value test relies on; Amount is a Number
            // field.
            s.Templates.Add(new TemplateRecord
            {
                Name = "Invoice",
                Fields =
                [
                    new FieldRecord { Name = "Invoice Number", Required = true, Length = 20 },
                    new FieldRecord { Name = "Amount", Type = FieldType.Number },
                ],
            });
        });
        // Environment variables are process-wide, which is why Dispose resets this one to null.
        Environment.SetEnvironmentVariable(RepositoryStore.ROOT_VARIABLE, root);
    }

    public void Dispose()
    {
        _connector.Dispose();
        Environment.SetEnvironmentVariable(RepositoryStore.ROOT_VARIABLE, null);
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Server and password have defaults, so a failing test overrides only the value it is about.
    /// </summary>
    private PriraTor.Connectors.Sdk.Service.ISettings Connection(string server = SERVER, string password = "s3cret") => _connector.ConnectionSettings(
        ("Server", server), ("Repository", "Records"), ("UserName", "clerk"), ("Password", password), ("AuthMethod", "Laserfiche"));

    private async Task<PriraTor.Connectors.Sdk.Service.ActionResult> Upload(PriraTor.Connectors.Sdk.Service.ISettings connection, DocumentReferences references,
        string invoice_number = "INV-42")
    {
        var document = Path.Combine(_folder, "invoice-42.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice 42");
        // The first list holds plain field pairs; the second holds template fields as name, value
        // and type. The backslash path names two folder levels.
        var fields = ServiceFieldSets.Of(
            [("Document Name", "Invoice 42"), ("Parent Folder/Document", @"\Invoices\2026"), ("Template", "Invoice")],
            [("Invoice Number", invoice_number, "String"), ("Amount", "120.50", "Number")]);
        var upload = _connector.Action<IUpload>("UploadDocument");
        return await upload.UploadDocumentAsync(_connector.Context, connection, new ClientAuthorisation(), _connector.ActionSettings(upload),
            fields, document, string.Empty, references, CancellationToken.None);
    }

    [Fact]
    public async Task Uploaded_document_is_filed_with_its_template_fields_and_found_by_a_search()
    {
        var references = new DocumentReferences();

        var result = await Upload(Connection(), references);

        Assert.True(result.Status == StatusCodes.Success, string.Join(';', result.Errors ?? []));
        // Exactly one document entry must exist; the folder entries are checked next, leaving out
        // the root folder the store starts with.
        var stored = Assert.Single(_repository.Entries, e => e.Type == EntryType.Document);
        // The missing folders of the parent path are made.
        Assert.Equal(["Invoices", "2026"], _repository.Entries.Where(e => e.Type == EntryType.Folder && e.Id != RepositoryStore.ROOT_FOLDER_ID).Select(e => e.Name));
        // The MIME type is expected to follow from the .pdf extension.
        Assert.Equal(("Invoice 42", "Invoice", "application/pdf"), (stored.Name, stored.Template, stored.MimeType));
        // Field values are held as lists, so each expected value is a one-element array.
        Assert.Equal(["INV-42"], stored.Fields["Invoice Number"]);
        Assert.Equal(["120.50"], stored.Fields["Amount"]);
        Assert.Equal("%PDF-1.4 invoice 42", System.Text.Encoding.UTF8.GetString(_repository.EdocContent(stored.Id)));
        Assert.Equal(stored.Id.ToString(), Assert.Single(references).InternalValue);

        var search = _connector.Action<ISearch>("DocumentAndFolder");
        // The search is rooted at \Invoices while the document sits in \Invoices\2026, so a match
        // shows that subfolders are searched; "Contains 42" matches "Invoice 42".
        var found = await search.SearchNodesAsync(_connector.Context, Connection(), new ClientAuthorisation(),
            _connector.ActionSettings(search, ("ParentFolder", @"\Invoices")),
            new SearchQuery("Documents", LogicalOperators.And, [new SearchFilter("Name", FilterOperators.Contains, "42")]), string.Empty, CancellationToken.None);

        Assert.True(found.Status == StatusCodes.Success, string.Join(';', found.Errors ?? []));
        var node = Assert.Single(found.Nodes!);
        // FullPath joins the parent folder path and the entry name with backslashes.
        Assert.Equal((stored.Id.ToString(), "Invoice 42", @"\Invoices\2026\Invoice 42"), (node.Id, node.Name, node.Properties!["FullPath"]));
    }

    [Fact]
    public async Task Wrong_settings_and_values_get_the_connectors_errors()
    {
        // A wrong password, and a server that cannot be reached: the sign-in fails.
        var refused = await Upload(Connection(password: "wrong"), new DocumentReferences());
        Assert.Equal(StatusCodes.Unauthorised, refused.Status);
        Assert.StartsWith("Login to Laserfiche failed.", Assert.Single(refused.Errors!));
        // No folder named "nowhere" exists under the root, so this server cannot be reached.
        var unreachable = await Upload(Connection(server: "nowhere"), new DocumentReferences());
        Assert.Equal(StatusCodes.Unauthorised, unreachable.Status);
        Assert.Contains("'nowhere' could not be reached", Assert.Single(unreachable.Errors!));

        // A required template field left empty: the repository refuses the template (the document made first stays without it).
        var missing = await Upload(Connection(), new DocumentReferences(), invoice_number: "");
        // The empty required value fails the template step, and the repository's message comes
        // back prefixed by the connector.
        Assert.Equal((StatusCodes.Error, "Upload document failed: The required field 'Invoice Number' has no value."), (missing.Status, Assert.Single(missing.Errors!)));
        // The only document entry is the one made by this upload, since the two earlier sign-ins
        // failed; it stays without a template.
        Assert.Null(Assert.Single(_repository.Entries, e => e.Type == EntryType.Document).Template);
    }

    [Fact]
    public async Task Sign_in_checks_give_their_connection_back_to_the_pool()
    {
        // The pool holds 50 connections: the 51st check waits for one of them.
        var checks = Task.Run(() => Enumerable.Range(0, 51).Select(_ => _connector.Instance.CheckUserAuth(_connector.Context, Connection(), new ClientAuthorisation())).ToList());

        // Task.Run keeps the blocking checks off the test thread; if a check kept its connection,
        // the 51st call would block and WaitAsync would throw TimeoutException after 30 seconds.
        var results = await checks.WaitAsync(TimeSpan.FromSeconds(30));

        Assert.All(results, result => Assert.Equal(StatusCodes.Success, result.Status));
    }

    [Fact]
    public void A_pooled_connection_disposed_twice_is_given_back_once()
    {
        // With room for only one connection, the second Acquire can succeed only if the first
        // connection was given back.
        using var pool = new PriraTor.Connectors.Laserfiche.Library.ConnectionPool(1);
        var settings = new PriraTor.Connectors.Laserfiche.Library.ConnectionSettings
        {
            Server = SERVER, Repository = "Records", Username = "clerk", Password = "s3cret",
            AuthenticationType = PriraTor.Connectors.Laserfiche.Library.AuthenticationTypes.Laserfiche,
        };

        var connection = pool.Acquire(Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance, settings);
        connection.Dispose();
        // The second Dispose is the case under test.
        connection.Dispose();

        using var again = pool.Acquire(Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance, settings);
        // Assert.Same shows that the returned connection is handed out again rather than a new one
        // being opened.
        Assert.Same(connection, again);
    }
}
