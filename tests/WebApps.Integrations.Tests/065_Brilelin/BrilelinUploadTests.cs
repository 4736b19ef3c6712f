using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.BRILELIN;
using PriraTor.WebApps.Integrations.BRILELIN.Actions;
using PriraTor.WebApps.Integrations.Upload;
using Stubs.IntegrationServicesApi;

namespace WebApps.Integrations.Tests.Brilelin;

/// <summary>
/// 065: a document uploaded through the BRILELIN integration's upload action: the action's default properties are
/// read from the integration service, then the upload task is created, given its file, started and polled until
/// the service has handed the document to the route's import queue (the stand-in of the service on 127.0.0.1).
/// </summary>
public class BrilelinUploadTests : IAsyncLifetime
{
    private sealed record Type(string Id) : IIntegrationType
    {
        public string DisplayName => Id;
        public bool Browsable => false;
        public bool Lookupable => false;
        public bool Searchable => false;
        public bool Uploadable => true;
        public bool SupportsTableQuery => false;
        public bool SupportsValidation => false;
    }

    private sealed record Instance(Guid Id, IIntegrationType Type, IntegrationConnection Connection) : IIntegrationInstance
    {
        public string Name => "Records";
        public string Description => "";
        public string ErrorMessage => null!;
    }

    private IntegrationServicesServer _server = null!;
    private HttpClient _http = null!;

    public async Task InitializeAsync()
    {
        _server = await IntegrationServicesServer.StartAsync();
        _server.Types.Add(new("records", new ActionInfo { Id = "upload-1", Name = "File to folder" },
            [new UploadField { FieldName = "Title", FieldTypes = ["Text"], SelectedType = "Text", Mandatory = true, MaxLength = 100 }]));
        _http = new HttpClient();
    }

    public async Task DisposeAsync()
    {
        _http.Dispose();
        await _server.DisposeAsync();
    }

    [Fact]
    public async Task A_document_uploaded_through_the_upload_action_reaches_the_import_queue()
    {
        var client = new IntegrationServicesClient(_server.BaseUrl, _http);
        var connection = new IntegrationConnection
        {
            Settings = [new InstanceSetting { Id = "folder", Value = "/Inbox", Template = new Setting { Id = "folder", SettingEditor = SettingEditors.Text } }]
        };
        IIntegrationUploadActionProviderCollection uploads = new UploadActionProviderCollection(new Instance(Guid.NewGuid(), new Type("records"), connection), client);

        var action = Assert.Single(await uploads.GetActionsInfo(default));
        var provider = uploads.CreateActionProvider(action.Id);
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
        Assert.Equal(("folder", "/Inbox"), (task.ConnectionSettings.Single().Id, task.ConnectionSettings.Single().Value));
    }
}
