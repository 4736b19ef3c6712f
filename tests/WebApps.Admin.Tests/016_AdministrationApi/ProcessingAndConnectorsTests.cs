/*
 * Tests processing job logs and connectors through their request handlers over a temporary folder
 * that each test instance owns. The constructor registers the settings and a job logger factory
 * over a "jobs" subfolder, which serves both as the writer in the test and as the handlers'
 * IJobLogRepository. One test writes a job log and reads it back, and an unknown job gives 404.
 * Another finds that deleting a connector that a page field looks up gives 400. The third builds
 * the create-connector handler by hand over a catalogue pointing at this test assembly, and checks
 * both the returned password and the decrypted stored password.
 */
using System.IO.Abstractions;
using System.Net;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
using PriraTor.WebApps.Administration.API.Requests.Indexing;
using PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors;
using PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors.Handlers;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Connectors;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.TemporaryFiles;
using Serilog.Core;

namespace WebApps.Admin.Tests.AdministrationApi;

/// <summary>
/// The administration API's processing job logs (the Indexing and Management/Indexing controllers send the
/// same request) and its connectors (Integrations controllers), through their request handlers over the
/// job-log folder and the settings file made for each test.
/// </summary>
public sealed class ProcessingAndConnectorsTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("admin-processing-").FullName;
    private readonly SettingsManager _settings;
    /// <summary>
    /// The test writes logs through this same instance that the handlers read as IJobLogRepository,
    /// so both use the one "jobs" folder.
    /// </summary>
    private readonly DirectoryJobLoggerFactory _jobLogs;
    private readonly ServiceProvider _services;

    public ProcessingAndConnectorsTests()
    {
        var fileSystem = new FileSystem();
        _settings = new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "settings.bak"), fileSystem, null);
        // The switch is created here with its default level.
        _jobLogs = new DirectoryJobLoggerFactory(fileSystem.DirectoryInfo.FromDirectoryName(Path.Combine(_root, "jobs")), fileSystem, new LoggingLevelSwitch());
        _services = new ServiceCollection()
            .AddSingleton(_settings)
            .AddSingleton<IJobLogRepository>(_jobLogs)
            .AddSingleton<ITemporaryFileFactory, TemporaryFileFactory>()
            .AddSingleton<ConnectorInstancesRepository>()
            .AddSingleton<ConnectorInstancesManager>()
            .AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(GetProcessorJobLogRequest).Assembly))
            .BuildServiceProvider();
    }

    public void Dispose()
    {
        _services.Dispose();
        Directory.Delete(_root, true);
    }

    /// <summary>
    /// Every request resolves the mediator from the one provider, so the handlers share _settings
    /// and _jobLogs.
    /// </summary>
    private IMediator mediator => _services.GetRequiredService<IMediator>();

    [Fact]
    public async Task A_processing_jobs_log_is_read_and_an_unknown_job_is_not_found()
    {
        var jobId = Guid.NewGuid();
        // The message template fills {Count} with 3, giving "Processed 3 pages". The using block
        // ends the job's provider before the request reads the log.
        using (var provider = _jobLogs.ForJob(jobId))
            provider.CreateLogger("job").LogInformation("Processed {Count} pages", 3);

        var log = await mediator.Send(new GetProcessorJobLogRequest(jobId));
        using (var reader = new StreamReader(log.Data))
            Assert.Contains("Processed 3 pages", reader.ReadToEnd());

        // A freshly made Guid has no log folder, so the handler throws with status 404.
        var refused = await Assert.ThrowsAsync<HttpResponseException>(() => mediator.Send(new GetProcessorJobLogRequest(Guid.NewGuid())));
        Assert.Equal((int)HttpStatusCode.NotFound, refused.Status);
    }

    [Fact]
    public async Task A_connector_that_a_page_field_looks_up_is_not_deleted()
    {
        var connector = Guid.NewGuid();
        // The page is added only to the cached settings. The delete handler resolves the same
        // _settings singleton, so it sees the field without a save.
        _settings.Cached.AppPages.Add(new DFAPage
        {
            Id = "leave", Name = "Leave", Fields = [new IntegrationFindField { FieldName = "employee", IntegrationId = connector }]
        });

        // No connector instance exists for this id. The refusal with status 400 comes from the
        // field's IntegrationId naming it.
        var refused = await Assert.ThrowsAsync<HttpResponseException>(() => mediator.Send(new DeleteConnectorInstanceRequest { Id = connector }));

        Assert.Equal((int)HttpStatusCode.BadRequest, refused.Status);
    }

    [Fact]
    public async Task A_created_connector_instance_comes_back_with_its_password_as_entered()
    {
        // The connectors folder holds one folder per plug-in, named as its assembly: this test assembly.
        var testAssembly = typeof(SecretConnector).Assembly.Location;
        var connectorsFolder = Directory.CreateDirectory(Path.Combine(_root, "connectors")).FullName;
        // A symbolic link named after the test assembly's file name, without its extension, points
        // at the assembly's folder, so the catalogue finds the connectors in this assembly.
        Directory.CreateSymbolicLink(Path.Combine(connectorsFolder, Path.GetFileNameWithoutExtension(testAssembly)), Path.GetDirectoryName(testAssembly)!);
        var catalogue = new CatalogueFile(Path.Combine(_root, "catalogue.json"), NullLogger.Instance);
        catalogue.Refresh(connectorsFolder);
        using var manager = new ConnectorsManager(NullLoggerFactory.Instance, TimeSpan.FromMinutes(10));
        // LoadFromCatalogue must return true before the handler can find the connector id
        // "test-secret".
        Assert.True(manager.LoadFromCatalogue(catalogue.Assemblies));
        var encryption = new LegacyEncryptionHelper(new FileSystem(), Path.Combine(_root, "key"));
        // The handler is built here rather than through the mediator because the encryption helper
        // and the connectors service are not registered in the provider. It shares the provider's
        // instances manager.
        var handler = new CreateConnectorInstanceHandler(encryption, new ConnectorsService(NullLoggerFactory.Instance, manager),
            _services.GetRequiredService<ConnectorInstancesManager>());

        var created = await handler.Handle(new CreateConnectorInstanceRequest
        {
            Name = "Archive", Description = "", ConnectorId = "test-secret",
            ConnectionSettings = [new ConnectorSetting { Id = "UserName", Value = "archivist" }, new ConnectorSetting { Id = "Password", Value = "s3cret" }]
        }, default);

        // The response gives both settings back in the order sent, with the password exactly as
        // entered.
        Assert.Equal([("UserName", "archivist"), ("Password", "s3cret")], created.ConnectionSettings.Select(s => (s.Id, s.Value)));
        var stored = _services.GetRequiredService<ConnectorInstancesRepository>().GetById(created.Id)!;
        // The stored password is read back from the repository, and decrypting it with the same
        // helper and key file must give the entered "s3cret".
        Assert.Equal("s3cret", encryption.Decrypt(stored.ConnectionSettings.Single(s => s.Id == "Password").Value));
    }
}
