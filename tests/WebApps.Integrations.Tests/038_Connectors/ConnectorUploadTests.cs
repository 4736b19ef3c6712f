using System.IO.Abstractions;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Connectors;
using PriraTor.WebApps.Connectors.Authentication.OAuth2;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.Upload;

namespace WebApps.Integrations.Tests.Connectors;

/// <summary>
/// 038: the web app finds a connector plug-in in its connectors folder, loads it into its own load
/// context, and runs a stored connector instance's upload and browse actions through the
/// integration provider: the instance's connection settings and the template's upload settings
/// and fields reach the connector, and the connector's document references come back on the task;
/// its operations get the web app's OAuth2 token services.
/// </summary>
public class ConnectorUploadTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("connectors038-").FullName;

    public void Dispose()
    {
        try { Directory.Delete(_root, true); } catch (IOException) { }
    }

    [Fact]
    public async Task Document_is_uploaded_and_browsed_through_the_loaded_connector()
    {
        // The connectors folder holds one folder per plug-in, named as its assembly: this test assembly.
        var testAssembly = typeof(FolderConnector).Assembly.Location;
        var connectorsFolder = Path.Combine(_root, "connectors");
        var pluginName = Path.GetFileNameWithoutExtension(testAssembly);
        Directory.CreateDirectory(connectorsFolder);
        Directory.CreateSymbolicLink(Path.Combine(connectorsFolder, pluginName), Path.GetDirectoryName(testAssembly)!);
        var output = Directory.CreateDirectory(Path.Combine(_root, "output")).FullName;

        var loggerFactory = NullLoggerFactory.Instance;
        var catalogue = new CatalogueFile(Path.Combine(_root, "catalogue.json"), NullLogger.Instance);
        catalogue.Refresh(connectorsFolder);
        using var manager = new ConnectorsManager(loggerFactory, TimeSpan.FromMinutes(10));
        Assert.True(manager.LoadFromCatalogue(catalogue.Assemblies));
        var connector = Assert.Single(manager);
        Assert.Equal("test-folder", connector.Id);
        Assert.True(connector.SupportsUpload && connector.SupportsBrowse);

        var fileSystem = new FileSystem();
        var settings = new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "backups"), fileSystem, null);
        var instances = new ConnectorInstancesRepository(settings);
        var instanceId = instances.Add(new ConnectorInstance
        {
            Id = Guid.Empty,
            ConnectorId = "test-folder",
            Name = "Output folder",
            Description = "",
            ConnectionSettings = [new ConnectorInstanceSetting { Id = "Folder", Value = output }]
        });
        var factory = new IntegrationProviderFactory(loggerFactory, instances, new ConnectorsService(loggerFactory, manager),
            new LegacyEncryptionHelper(fileSystem, Path.Combine(_root, "key")));
        var provider = await factory.CreateAsync(instanceId, CancellationToken.None);

        var actions = await provider.UploadActions.GetActionsInfo(CancellationToken.None);
        Assert.Equal("upload", Assert.Single(actions).Id);
        var upload = provider.UploadActions.CreateActionProvider("upload");

        // The template the web app keeps: the connector's upload settings and built-in fields, then
        // filled in by the user.
        var template = await upload.GetUploadDefaultPropertiesTemplate(CancellationToken.None);
        var field = Assert.IsType<UploadMetadataField>(Assert.Single(template.Fields));
        Assert.Equal("FileName", field.Name);
        Assert.True(field.SystemMandatory);
        field.Value = "invoice.txt";
        field.IsIgnored = false;
        template.Settings.Single(setting => setting.Id == "Overwrite").Value = "false";

        var content = "Invoice 42"u8.ToArray();
        var task = await upload.UploadDocument(template,
            new PriraTor.WebApps.Integrations.Abstractions.UploadFileInfo { Name = "scan.txt", Length = content.Length, Stream = new MemoryStream(content) },
            CancellationToken.None);

        Assert.Equal(UploadTaskStatus.FilesImported, task.StatusCode);
        var path = Path.Combine(output, "invoice.txt");
        Assert.Equal(content, await File.ReadAllBytesAsync(path));
        var reference = Assert.Single(task.DocumentReferences);
        Assert.Equal(path, reference.InternalValue);

        // A second upload under the same name is refused by the connector, as its upload setting says.
        var again = await upload.UploadDocument(template,
            new PriraTor.WebApps.Integrations.Abstractions.UploadFileInfo { Name = "scan.txt", Length = content.Length, Stream = new MemoryStream(content) },
            CancellationToken.None);
        Assert.Equal(UploadTaskStatus.Error, again.StatusCode);
        Assert.Contains("exists", again.StatusMessage);

        var browse = provider.BrowseActions.CreateActionProvider("browse")!;
        // A whole-number setting is offered to the integration service as a numeric one.
        var maxResults = Assert.Single(await browse.SettingsDefinitions(CancellationToken.None));
        Assert.Equal(("MaxResults", TextBoxValidations.Numeric), (maxResults.Id, maxResults.TextBoxValidation));
        var children = await browse.GetNodeChildren(new Dictionary<string, string>(), "", CancellationToken.None);
        Assert.Equal(StatusCode.Ok, children.StatusCode);
        Assert.Equal("invoice.txt", Assert.Single(children.Children).Name);
        Assert.Null(provider.BrowseActions.CreateActionProvider("unknown"));

        // The connector's container holds the web app's OAuth2 token services (039) for the
        // connector's operations.
        using var connectorContext = new ConnectorContext(connector);
        Assert.IsType<InMemoryOAuth2TokenManager>(connectorContext.GetService<IOAuth2TokenManager>());
        Assert.NotNull(connectorContext.GetService<IOAuth2AuthenticationHandlerFactory>());
    }

    [Fact]
    public void A_loaded_connector_is_unloaded_when_asked()
    {
        var testAssembly = typeof(FolderConnector).Assembly.Location;
        var connectorsFolder = Path.Combine(_root, "connectors");
        Directory.CreateDirectory(connectorsFolder);
        Directory.CreateSymbolicLink(Path.Combine(connectorsFolder, Path.GetFileNameWithoutExtension(testAssembly)), Path.GetDirectoryName(testAssembly)!);
        var catalogue = new CatalogueFile(Path.Combine(_root, "catalogue.json"), NullLogger.Instance);
        catalogue.Refresh(connectorsFolder);
        using var manager = new ConnectorsManager(NullLoggerFactory.Instance, TimeSpan.FromMinutes(10));
        Assert.True(manager.LoadFromCatalogue(catalogue.Assemblies));
        var connector = Assert.Single(manager);
        Assert.True(connector.EnsureLoaded());

        Assert.True(connector.Unload());
        Assert.False(connector.IsLoaded);
    }
}
