/*
 * Runs the connector the way the web app does. It copies the plug-in and its dependency assemblies
 * into a connectors folder and writes a catalogue from it. The ConnectorsManager loads the plug-in
 * from that catalogue, and an instance is saved with connection settings that point at a stub REST
 * server started before each test. An IntegrationProviderFactory then builds a provider for that
 * instance. Through it the test uploads a document with a filled-in profile template under an
 * OAuth2 access token the server accepts, finds the document with a search, and then shows that a
 * token the server refuses gets the connector's error and stores nothing.
 */
using System.IO.Abstractions;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Connectors;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.Authentication;
using PriraTor.WebApps.Integrations.Authentication.OAuth;
using PriraTor.WebApps.Integrations.Upload;
using Stubs.iManageWorkService;
using ClientAuthorisation = PriraTor.WebApps.Integrations.Authentication.ClientAuthorisation;
using OAuth2ClientAuthorisation = PriraTor.WebApps.Integrations.Authentication.OAuth.OAuth2ClientAuthorisation;

namespace Connectors.Records.Tests.iManageWorkWebApp;

/// <summary>
/// The iManage Work web-app connector, found by the web app (038) in its connectors folder and loaded into its own load
/// context: a document uploaded with its profile to a folder of the stand-in REST API (stubs/iManageWorkService) with
/// the user's token is found again by the document search; a refused token gets the connector's own error.
/// </summary>
public sealed class iManageWorkWebAppTests : IAsyncLifetime, IDisposable
{
    /// <summary>
    /// Used both as the plug-in folder's name and as the plug-in assembly's file name.
    /// </summary>
    private const string PLUGIN = "PriraTor.WebApps.Connectors.iManageWork";
    /// <summary>
    /// The only token the server was started to accept; any other, such as "expired-token", is
    /// refused.
    /// </summary>
    private const string ACCESS_TOKEN = "imanage-user-token";
    /// <summary>
    /// A new root for each test, holding the connectors folder, catalogue, settings, backups and
    /// key file.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("imanage-web-").FullName;
    private iManageWorkServer _server = null!;

    public async Task InitializeAsync() => _server = await iManageWorkServer.StartAsync("cust-7", "ACTIVE", ACCESS_TOKEN);

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose()
    {
        // An IOException while deleting is swallowed, so a file still in use under the root does
        // not fail the test.
        try { Directory.Delete(_root, true); } catch (IOException) { }
    }

    /// <summary>
    /// Builds an OAuth2 client authorisation around the given token, with an expiry one hour ahead
    /// of now and no extra properties.
    /// </summary>
    private static IntegrationOptions User(string token) =>
        new(clientAuthorisation: new ClientAuthorisation { Type = InteractiveAuthenticationTypes.OAuth2, OAuth = new OAuth2ClientAuthorisation { AccessToken = token, ExpiresAt = DateTime.UtcNow.AddHours(1), AdditionalProperties = new Dictionary<string, object?>() } });

    [Fact]
    public async Task Uploaded_document_is_filed_with_its_profile_and_found_by_the_document_search()
    {
        // The connectors folder holds one folder per plug-in, named as its assembly, with the assemblies it brings.
        var plugin = Directory.CreateDirectory(Path.Combine(_root, "connectors", PLUGIN)).FullName;
        // File.Copy throws if any of these assemblies is missing from the test output folder, so a
        // missing dependency stops the test here.
        foreach (var name in new[] { PLUGIN, "PriraTor.iManageWork.RestApi", "PriraTor.WebApps.Connectors.Common", "MimeKit", "BouncyCastle.Cryptography" })
        {
            File.Copy(Path.Combine(AppContext.BaseDirectory, name + ".dll"), Path.Combine(plugin, name + ".dll"));
        }
        var catalogue = new CatalogueFile(Path.Combine(_root, "catalogue.json"), NullLogger.Instance);
        // The catalogue is refreshed from the connectors folder, and its assembly list is what the
        // manager loads below.
        catalogue.Refresh(Path.Combine(_root, "connectors"));
        using var manager = new ConnectorsManager(NullLoggerFactory.Instance, TimeSpan.FromMinutes(10));
        Assert.True(manager.LoadFromCatalogue(catalogue.Assemblies));
        // Exactly one connector must load from the single plug-in folder.
        var connector = Assert.Single(manager);
        Assert.Equal("iManageWork", connector.Id);

        var fileSystem = new FileSystem();
        // The settings file and its backups folder live under the test root, so nothing outside
        // the temp directory is touched.
        var instances = new ConnectorInstancesRepository(new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "backups"), fileSystem, null));
        // The id that Add returns, not the Guid.Empty in the object, is the one the provider is
        // created from. Customer and library ids match the ones the server was started with.
        var instanceId = instances.Add(new ConnectorInstance
        {
            Id = Guid.Empty,
            ConnectorId = connector.Id,
            Name = "iManage Work",
            Description = "",
            ConnectionSettings =
            [
                new ConnectorInstanceSetting { Id = "ConnectorVersion", Value = "V2" }, new ConnectorInstanceSetting { Id = "ServiceUrl", Value = _server.ServiceUrl },
                new ConnectorInstanceSetting { Id = "CustomerId", Value = "cust-7" }, new ConnectorInstanceSetting { Id = "LibraryId", Value = "ACTIVE" },
            ]
        });
        var factory = new IntegrationProviderFactory(NullLoggerFactory.Instance, instances, new ConnectorsService(NullLoggerFactory.Instance, manager),
            new LegacyEncryptionHelper(fileSystem, Path.Combine(_root, "key")));
        var provider = await factory.CreateAsync(instanceId, CancellationToken.None);
        var folder = _server.AddFolder("Correspondence", "clerk");

        // The upload provider gets the accepted token.
        var upload = provider.UploadActions.CreateActionProvider("UploadDocument", User(ACCESS_TOKEN));
        // The template comes from the connector's default upload properties. The loop below sets
        // four of its fields and clears IsIgnored, so those values are sent.
        var template = await upload.GetUploadDefaultPropertiesTemplate(CancellationToken.None);
        foreach (var (name, value) in new[] { ("Description", "Letter 7 to Hill & Co"), ("Author", "clerk"), ("Folder", folder.Id), ("Custom1", "C-100") })
        {
            // Single throws if the template has no field with that name or has it twice.
            var field = template.Fields.OfType<UploadMetadataField>().Single(field => field.Name == name);
            field.Value = value;
            field.IsIgnored = false;
        }
        var content = "%PDF-1.4 letter 7"u8.ToArray();
        // Length matches the byte array, and the stream is new and positioned at its start.
        var task = await upload.UploadDocument(template, new UploadFileInfo { Name = "letter-7.pdf", Length = content.Length, Stream = new MemoryStream(content) },
            CancellationToken.None);

        // The upload reports its result through a status code; its message is shown on failure.
        Assert.True(task.StatusCode == UploadTaskStatus.FilesImported, task.StatusMessage);
        var stored = Assert.Single(_server.Documents);
        Assert.Equal((folder.Id, "letter-7.pdf"), (stored.FolderId, stored.FileName));
        Assert.Equal(content, stored.Content);
        // Description is expected as the profile's name, Author as author, Custom1 as custom1, and
        // the class as "DOC", which no field above set.
        Assert.Equal(("Letter 7 to Hill & Co", "clerk", "DOC", "C-100"),
            ((string?)stored.Profile["name"], (string?)stored.Profile["author"], (string?)stored.Profile["class"], (string?)stored.Profile["custom1"]));
        // The one document reference the task returns must carry the server's document id.
        Assert.Equal(stored.Id, Assert.Single(task.DocumentReferences!).InternalValue);

        var search = provider.SearchActions.CreateActionProvider("Document", User(ACCESS_TOKEN))!;
        // No search settings are given. The lowercase "letter 7" is expected to match the name
        // "Letter 7 to Hill & Co", so the match must ignore case.
        var found = await search.ExecuteSearch(new Dictionary<string, string>(), [new SearchConstraint { FieldId = "Name", Operator = FilterOperators.CONTAINS, Value = "letter 7" }],
            LogicalOperators.AND, "Matters", "", CancellationToken.None);
        // Errors may be null or empty on success, and either counts as no errors.
        Assert.True(found.Errors == null || !found.Errors.Any(), string.Join("; ", found.Errors ?? []));
        Assert.Equal("Letter 7 to Hill & Co", Assert.Single(found.Results!).Name);

        // A token the server refuses: the upload fails with the connector's own message, and nothing is stored.
        var refused = await provider.UploadActions.CreateActionProvider("UploadDocument", User("expired-token")).UploadDocument(template,
            new UploadFileInfo { Name = "letter-7.pdf", Length = content.Length, Stream = new MemoryStream(content) }, CancellationToken.None);
        Assert.Equal(UploadTaskStatus.Error, refused.StatusCode);
        // The server's status code and message are expected in the status message, word for word.
        Assert.Equal("[401] Access token is missing, invalid or expired.", refused.StatusMessage);
        // Still the one document from the first upload, so the refused upload stored nothing.
        Assert.Single(_server.Documents);
    }
}
