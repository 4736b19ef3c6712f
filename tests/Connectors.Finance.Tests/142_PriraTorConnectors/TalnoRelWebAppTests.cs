using System.IO.Abstractions;
using System.Text.Json.Nodes;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Connectors;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.Upload;
using Stubs.TalnoRelService;

namespace Connectors.Finance.Tests.TalnoRel;

/// <summary>
/// The TalnoRel web-app connector, found by the web app (038) in its connectors folder and loaded into its own load
/// context: its accounts payable upload posts the invoice with the scan to the stand-in, signing in through the web
/// app's OAuth2 handlers, and its contact lookup finds the supplier by ABN.
/// </summary>
// The temporary folder is not deleted: the plug-in assemblies loaded from it stay in the process, and code that reads
// the loaded assemblies' files (153's scripting) runs after this class.
public sealed class TalnoRelWebAppTests : IAsyncLifetime
{
    private const string PLUGIN = "PriraTor.Connectors.TalnoRel";
    private readonly string _root = Directory.CreateTempSubdirectory("talnorel-web-").FullName;
    private TalnoRelServer _server = null!;

    public async Task InitializeAsync()
    {
        _server = await TalnoRelServer.StartAsync("scan-app", "app-secret", "accounts", "s3cret-pw");
        _server.AttachmentTypes.Add(new("at-2", new JsonObject { ["label"] = "Invoice" }));
        _server.Contacts.Add(new("c-502", new JsonObject { ["name"] = "Hillside Stationery", ["abn"] = "33102417032" }));
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    /// <summary>Loads the connector from its plug-in folder as the web app does; gives the provider factory and a way to add an instance by service URL.</summary>
    private (ConnectorsManager Manager, IntegrationProviderFactory Factory, Func<string, Guid> Instance) Load()
    {
        // The plug-in folder holds the connector's assembly; what it shares with the web app resolves there.
        var plugin = Directory.CreateDirectory(Path.Combine(_root, "connectors", PLUGIN)).FullName;
        File.Copy(Path.Combine(AppContext.BaseDirectory, PLUGIN + ".dll"), Path.Combine(plugin, PLUGIN + ".dll"));
        var catalogue = new CatalogueFile(Path.Combine(_root, "catalogue.json"), NullLogger.Instance);
        catalogue.Refresh(Path.Combine(_root, "connectors"));
        var manager = new ConnectorsManager(NullLoggerFactory.Instance, TimeSpan.FromMinutes(10));
        Assert.True(manager.LoadFromCatalogue(catalogue.Assemblies));
        var connector = Assert.Single(manager);

        var fileSystem = new FileSystem();
        var encryption = new LegacyEncryptionHelper(fileSystem, Path.Combine(_root, "key"));
        var instances = new ConnectorInstancesRepository(new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "backups"), fileSystem, null));
        Guid Instance(string service_url) => instances.Add(new ConnectorInstance
        {
            Id = Guid.Empty,
            ConnectorId = connector.Id,
            Name = "Prime " + service_url,
            Description = "",
            ConnectionSettings =
            [
                new ConnectorInstanceSetting { Id = "ServerUrl", Value = service_url }, new ConnectorInstanceSetting { Id = "ClientId", Value = "scan-app" },
                new ConnectorInstanceSetting { Id = "ClientSecret", Value = encryption.Encrypt("app-secret") }, new ConnectorInstanceSetting { Id = "UserName", Value = "accounts" },
                new ConnectorInstanceSetting { Id = "Password", Value = encryption.Encrypt("s3cret-pw") }
            ]
        });
        var factory = new IntegrationProviderFactory(NullLoggerFactory.Instance, instances, new ConnectorsService(NullLoggerFactory.Instance, manager), encryption);
        return (manager, factory, Instance);
    }

    [Fact]
    public async Task Invoice_is_posted_and_the_supplier_looked_up_through_the_loaded_connector()
    {
        var (manager, factory, Instance) = Load();
        using var _ = manager;
        Assert.Equal("TalnoRel", Assert.Single(manager).Id);
        var provider = await factory.CreateAsync(Instance(_server.BaseUrl), CancellationToken.None);

        var upload = provider.UploadActions.CreateActionProvider("APUpload")!;
        var template = await upload.GetUploadDefaultPropertiesTemplate(CancellationToken.None);
        foreach (var (name, value) in new[] { ("Invoice Number", "2041"), ("Job ID", "job-100"), ("Invoice Status", "New"), ("Amount", "142.00"),
                     ("Ivoice Date", "2026-12-01"), ("Due Date", "2026-12-31"), ("No Tax", "false"), ("Attachment Type", "Invoice"), ("Attachment Name", "AP Invoice 2041") })
        {
            var field = template.Fields.OfType<UploadMetadataField>().Single(field => field.Name == name);
            field.Value = value;
            field.IsIgnored = false;
        }
        var content = "Invoice 2041\nPine framing 90x45;12;8.50\nDelivery;1;40.00\n"u8.ToArray();
        var task = await upload.UploadDocument(template, new UploadFileInfo { Name = "inv-2041.txt", Length = content.Length, Stream = new MemoryStream(content) },
            CancellationToken.None);

        Assert.True(task.StatusCode == UploadTaskStatus.FilesImported, task.StatusMessage);
        var (attachment, stored) = Assert.Single(_server.Attachments);
        Assert.Equal(content, stored);
        Assert.Equal(("inv-2041.txt", "job-100"), ((string?)attachment.Attributes["fileName"], (string?)attachment.Attributes["objectId"]));
        var invoice = Assert.Single(_server.AccountsPayableInvoices);
        Assert.Equal(("2041", "New", attachment.Id, 142.00m), ((string?)invoice["invoiceNumber"], (string?)invoice["accountsPayableInvoiceStatusName"],
            (string?)invoice["attachmentId"], (decimal)invoice["amount"]!));

        var lookup = provider.LookupActions.CreateActionProvider("ContactLookup")!;
        var found = await lookup.ExecuteLookup(new Dictionary<string, string> { ["SearchFilter"] = "33102417032", ["OutputFormat"] = "ID|Name" }, CancellationToken.None);
        Assert.True(!found.Errors.Any(), string.Join("; ", found.Errors));
        Assert.Equal("c-502||Hillside Stationery", Assert.Single(found.Values!).Value);

        // A service URL that is no absolute address: the upload fails with the connector's own message.
        var wrong = await factory.CreateAsync(Instance("prime-server"), CancellationToken.None);
        var failed = await wrong.UploadActions.CreateActionProvider("APUpload")!.UploadDocument(template,
            new UploadFileInfo { Name = "inv-2041.txt", Length = content.Length, Stream = new MemoryStream(content) }, CancellationToken.None);
        Assert.Equal(UploadTaskStatus.Error, failed.StatusCode);
        Assert.Contains("Service URL is not formatted correctly: Value=prime-server", failed.StatusMessage);
        Assert.Single(_server.AccountsPayableInvoices);
    }

    [Fact]
    public async Task Contact_lookup_with_the_format_left_empty_gives_the_contacts_id()
    {
        var (manager, factory, instance) = Load();
        using var _ = manager;
        var provider = await factory.CreateAsync(instance(_server.BaseUrl), CancellationToken.None);

        var found = await provider.LookupActions.CreateActionProvider("ContactLookup")!
            .ExecuteLookup(new Dictionary<string, string> { ["SearchFilter"] = "33102417032", ["OutputFormat"] = "" }, CancellationToken.None);

        Assert.True(!found.Errors.Any(), string.Join("; ", found.Errors));
        Assert.Equal("c-502", Assert.Single(found.Values!).Value);
    }
}
