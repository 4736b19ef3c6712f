using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.BRILELIN;
using PriraTor.WebApps.Integrations.Upload;
using Stubs.IntegrationServicesApi;

namespace WebApps.Integrations.Tests.Brilelin;

/// <summary>
/// 065: a document uploaded through a BRILELIN instance's upload action, the instance's provider made by 065's provider
/// factory (as 089's BrilelinModule registers it) from the instance the integration service holds: the action's default
/// properties are read from the service, then the upload task is created, given its file, started and polled until the
/// service has handed the document to the route's import queue (the stand-in of the service on 127.0.0.1).
/// </summary>
public class BrilelinUploadTests : IAsyncLifetime
{
    private readonly string _folder = Directory.CreateTempSubdirectory("brilelin-").FullName;
    private IntegrationServicesServer _server = null!;
    private HttpClient _http = null!;

    public async Task InitializeAsync()
    {
        _server = await IntegrationServicesServer.StartAsync();
        _server.Types.Add(new("records", new ActionInfo { Id = "upload-1", Name = "File to folder" },
            [new UploadField { FieldName = "Title", FieldTypes = ["Text"], SelectedType = "Text", Mandatory = true, MaxLength = 100 }],
            [new Setting { Id = "folder", SettingEditor = SettingEditors.Text }]));
        _http = new HttpClient();
    }

    public async Task DisposeAsync()
    {
        _http.Dispose();
        await _server.DisposeAsync();
        Directory.Delete(_folder, true);
    }

    [Fact]
    public async Task A_document_uploaded_through_an_instances_upload_action_reaches_the_import_queue()
    {
        var instanceId = Guid.NewGuid();
        _server.Integrations.Add(new IntegrationDescription { Id = instanceId, TypeId = "records", Name = "Records", Settings = [new SettingValue { Id = "folder", Value = "/Inbox" }] });
        var settings = new SettingsManager(Path.Combine(_folder, "settings.xml"), Path.Combine(_folder, "backups"), new System.IO.Abstractions.FileSystem(), null);
        settings.Cached.IntegrationSettings.Endpoint = _server.BaseUrl;
        var client = new IntegrationServicesClient(_server.BaseUrl, _http);
        IIntegrationProviderFactory factory = new IntegrationProviderFactory(settings, new(() => new IntegrationsRepository(client)), new(() => client));

        Assert.False(factory.CanCreate(Guid.NewGuid()));
        Assert.True(factory.CanCreate(instanceId));
        var uploads = (await factory.CreateAsync(instanceId, default)).UploadActions;
        var action = Assert.Single(await uploads.GetActionsInfo(default));
        var provider = uploads.CreateActionProvider(action.Id, new IntegrationOptions());
        var template = await provider.GetUploadDefaultPropertiesTemplate(default);
        var title = Assert.IsType<UploadMetadataField>(Assert.Single(template.Fields));
        title.Value = "Quarterly report";

        var content = "%PDF-1.4 report"u8.ToArray();
        var task = await provider.UploadDocument(template, new UploadFileInfo { Name = "report.pdf", Length = content.Length, Stream = new MemoryStream(content) }, default);

        Assert.Equal(UploadTaskStatus.AwaitingImport, task.StatusCode);
        var received = _server.Files[task.Id!.Value];
        Assert.Equal("report.pdf", received.Name);
        Assert.Equal(content, received.Content);
        Assert.Equal(("Title", "Quarterly report"), (task.BuiltinFields.Single().FieldName, task.BuiltinFields.Single().Value));
        Assert.Equal([("folder", "/Inbox")], task.ConnectionSettings.Select(s => (s.Id, s.Value)));
    }
}
