using Autofac;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Integrations;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Connectors;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.StaticValueBrowse;
using PriraTor.WebApps.Connectors.Sdk.Actions.Upload;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Metadata.Values;

namespace WebApps.Web.Tests;

/// <summary>
/// The forms app's integration output (051's IntegrationServerOutputStrategy) in the host: an approved form's output to
/// an integration instance (a connector the app loads from its connectors folder, 038) exports the output's items and
/// uploads each through the instance's upload action, with the upload fields the output configures filled from the
/// form (056's IntegrationUploadSettingsProjector).
/// </summary>
[Collection("Web app")]
public class FormIntegrationOutputTests(WebApp app) : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("forms-integration-").FullName;

    public void Dispose()
    {
        try { Directory.Delete(_root, true); } catch (IOException) { }
    }

    [Fact]
    public async Task A_form_output_to_an_integration_uploads_the_forms_document_under_the_configured_field_values()
    {
        // The connector plug-in: this test assembly, found through a folder named as it, as the app's catalogue lists it.
        var plugins = Directory.CreateDirectory(Path.Combine(_root, "connectors")).FullName;
        var testAssembly = typeof(FormsFolderConnector).Assembly.Location;
        Directory.CreateSymbolicLink(Path.Combine(plugins, Path.GetFileNameWithoutExtension(testAssembly)), Path.GetDirectoryName(testAssembly)!);
        var catalogue = new CatalogueFile(Path.Combine(_root, "catalogue.json"), NullLogger.Instance);
        catalogue.Refresh(plugins);
        var manager = (ConnectorsManager)root.Resolve<IConnectorsManager>();
        manager.LoadFromCatalogue(catalogue.Assemblies);
        Assert.True(manager.ContainsId(FormsFolderConnector.ID));

        var received = Directory.CreateDirectory(Path.Combine(_root, "received")).FullName;
        Guid instanceId;
        await using (var scope = root.BeginLifetimeScope())
            instanceId = scope.Resolve<ConnectorInstancesRepository>().Add(new ConnectorInstance
            {
                Id = Guid.Empty, ConnectorId = FormsFolderConnector.ID, Name = "Claims archive", Description = "",
                ConnectionSettings = [new ConnectorInstanceSetting { Id = "Folder", Value = received }]
            });

        var toIntegration = new IntegrationServerOutputConfiguration
        {
            Integration = new UploadFunctionSettings
            {
                InstanceId = instanceId, ActionId = "upload",
                Fields = [new UploadFieldConfiguration { Name = "FileName", Value = "claim-{{ fields[\"claimRef\"] }}.json" }]
            },
            Items = [new MetadataJsonOutputItem { FileName = "claim" }]
        };
        var page = new DFAPage { Id = "output-archive", Name = "Archive", Enabled = true };
        page.OutputSettings.Outputs.Add(toIntegration);
        var settings = root.Resolve<SettingsManager>();
        settings.Cached.AppPages.Add(page);
        await settings.Save();

        Guid formOutputId;
        await using (var scope = root.BeginLifetimeScope())
        {
            var repository = scope.ResolveNamed<IRepository<IDomainEvent>>("forms");
            var form = Form.Create(page.Id, "tok-" + Guid.NewGuid().ToString("N")[..6], "jo@example.test");
            repository.Add(form);
            await repository.UnitOfWork.Commit(CancellationToken.None);
            var submission = Submission.Submit(form.Id, "jo");
            repository.Add(submission);
            await repository.UnitOfWork.Commit(CancellationToken.None);
            form = repository.Get<Form>(form.Id);
            form.Submit(submission.Id);
            form.Submitted();
            form.Approve("reviewer");
            await repository.UnitOfWork.Commit(CancellationToken.None);
            var storage = scope.Resolve<IFormStorageRepository>();
            var data = await storage.CreateForm(form.Id, page.Id);
            data.Metadata = new MetadataCollection
            {
                new SingleMetadataItem("claimRef") { Value = "C-77" },
                new SingleMetadataItem("claimAmount") { Value = "310.00" }
            };
            await storage.UpdateForm(data);
            await storage.Commit();
            var output = FormOutput.Create(form.Id, toIntegration.Id, "reviewer");
            repository.Add(output);
            await repository.UnitOfWork.Commit(CancellationToken.None);
            formOutputId = output.Id;
        }

        for (var waited = 0; waited < 300; waited++)
        {
            await using var scope = root.BeginLifetimeScope();
            if (scope.ResolveNamed<IRepository<IDomainEvent>>("forms").Get<FormOutput>(formOutputId).Status is FormOutputStatus.Successful or FormOutputStatus.Failed)
                break;
            await Task.Delay(100);
        }

        await using (var scope = root.BeginLifetimeScope())
            Assert.Equal(FormOutputStatus.Successful, scope.ResolveNamed<IRepository<IDomainEvent>>("forms").Get<FormOutput>(formOutputId).Status);
        var uploaded = Assert.Single(Directory.GetFiles(received));
        Assert.Equal("claim-C-77.json", Path.GetFileName(uploaded));
        Assert.Contains("310.00", File.ReadAllText(uploaded));
    }

    private ILifetimeScope root => app.Host.Services.GetRequiredService<ILifetimeScope>();
}

/// <summary>
/// The connector plug-in FormIntegrationOutputTests loads: its upload writes the document into the folder its connection
/// setting names, under the name its "FileName" upload field holds.
/// </summary>
public class FormsFolderConnector : IConnector
{
    public const string ID = "test-forms-folder";

    public string Id => ID;
    public string DisplayName => "Forms folder";
    public string Description => "Writes documents into a folder";

    public void RegisterActions(IContext context, IConnectorActions actions)
        => actions.RegisterType<IUpload, FolderUpload>(() => new FolderUpload(), new ActionDescription("upload", "Upload", "Writes the document"));

    public bool Load(IContext context, IServiceCollection services) => true;

    public bool SettingDefinitions(IContext context, ISettings settingDefinitions)
        => settingDefinitions.AddTextSetting("Folder", "Folder", "Where documents go", TextBoxValidations.None, "");

    public bool InteractiveAuthorisationParameters(IContext context, ISettings connectionSettings, InteractiveAuthorisationParameters authorisationParameters) => true;

    public Task<ActionResult> CheckUserAuthAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, CancellationToken cancellationToken)
        => Task.FromResult(new ActionResult(StatusCodes.Ok));

    public bool Heartbeat(IContext context) => true;

    public bool Unload(IContext context) => true;

    private sealed class FolderUpload : IUpload
    {
        public bool SettingDefinitions(IContext context, ISettings settings) => true;

        public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, IFieldSetDefinition uploadFieldSet, CancellationToken cancellationToken)
        {
            uploadFieldSet.AddField("FileName", "", false, ["Text"], "Text", 260, 260, ValueRequiredTypes.SystemMandatory);
            return Task.FromResult(new ActionResult(StatusCodes.Ok));
        }

        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings uploadSettings, IFieldSet currentFieldSet, ICustomFields customFields, CancellationToken cancellationToken)
            => Task.FromResult(new ActionResult(StatusCodes.Ok));

        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings uploadSettings, IFieldSet uploadFieldSet, UploadFileInfo fileInfo, IDocumentReferenceCollection documentReferences, CancellationToken cancellationToken)
        {
            var path = Path.Combine(connectionSettings["Folder"].Value, uploadFieldSet.Fields["FileName"].Value);
            await using (var file = File.Create(path))
            {
                await fileInfo.Stream.CopyToAsync(file, cancellationToken);
            }
            documentReferences.Add("Path", "Path", path, path, "", DocumentReferenceTypes.DocumentUri);
            return new ActionResult(StatusCodes.Ok);
        }

        public IStaticValueBrowseProvider? CreateBrowseProviderForField(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings uploadSettings, ITargetField field, IFieldSet fieldSet) => null;
    }
}
