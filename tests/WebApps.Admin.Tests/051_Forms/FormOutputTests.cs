/*
 * Runs the forms output handler against real stores and checks what each output delivered and the
 * status it recorded. InitializeAsync creates a temporary folder, an SMTP capture server, a
 * settings manager whose cached model the tests edit, a SQLite event store whose bus publishes
 * nothing, a filesystem form store, an in-memory storage database and an Autofac container that
 * holds the output strategies and item runners. Each test builds output configurations and passes
 * them to SubmitAndApprove, which puts them on a new page and stores an approved form with
 * metadata and one attachment. The test then adds a FormOutput per configuration and commits; only
 * after that does RunOutput construct the handler, and the outcome is read back from the
 * repository.
 */
using System.IO.Abstractions;
using Autofac;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using MimeKit;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Account.Profile.Sqlite.Services;
using PriraTor.WebApps.Administration.Infrastructure;
using Azure.Storage.Blobs;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Shared;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.Bus;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Forms.Commands.Output;
using PriraTor.WebApps.Forms.Commands.Output.Handlers;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Generators;
using PriraTor.WebApps.Forms.Infrastructure;
using PriraTor.WebApps.Forms.Output;
using PriraTor.WebApps.Forms.Output.Azure;
using PriraTor.WebApps.Forms.Output.Email;
using PriraTor.WebApps.Forms.Output.Filesystem;
using PriraTor.WebApps.Forms.Output.Items;
using PriraTor.WebApps.Infrastructure.EventStore.Sqlite;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Smtp;
using PriraTor.WebApps.Util.Smtp.Logging;
using PriraTor.WebApps.Util.Templates.Email;
using WebApps.Admin.Tests.Shared;
using WebApps.Integrations.Tests;

namespace WebApps.Admin.Tests.Forms;

/// <summary>
/// A filled-in form is submitted and approved (the forms domain over the SQLite event store), its
/// data kept in the filesystem form store (053), and each of its page's outputs is run by the
/// run-output handler as the web app wires it: to a folder, by mail to a local SMTP server and to a blob
/// container on Azurite.
/// </summary>
public sealed class FormOutputTests : IAsyncLifetime
{
    private readonly string _root = Path.Combine(Path.GetTempPath(), $"forms-{Guid.NewGuid():N}");
    private readonly FileSystem _fileSystem = new();
    /// <summary>
    /// An in-memory SQLite database lives only while this connection is open, so it is opened once
    /// in InitializeAsync, closed in DisposeAsync, and handed to the storage context as the
    /// connection itself.
    /// </summary>
    private readonly SqliteConnection _storage = new("Data Source=:memory:");
    private SmtpCapture _smtp;
    private SettingsManager _settings;
    private Repository<IDomainEvent> _repository;
    private IFormStorageRepository _formStorage;
    private IContainer _container;
    private IEncryptionHelper _encryption;

    public async Task InitializeAsync()
    {
        Directory.CreateDirectory(_root);
        // Started before the settings are written, because its port goes into the SMTP settings.
        _smtp = await SmtpCapture.Start();
        _settings = new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "backups"), _fileSystem, null);
        // SmtpService is given the manager itself, and the container resolves SettingsModel to
        // this cached model, so edits made here in memory reach both.
        var notifications = _settings.Cached.NotificationSettings;
        notifications.SmtpHostName = "127.0.0.1";
        notifications.SmtpPort = _smtp.Port.ToString();
        notifications.SmtpFromAdddress = "forms@example.test";
        notifications.SmtpSecurity = SmtpSecurity.None;

        var events = Path.Combine(_root, "events.db3");
        await new SqliteEventBootstrapper(events).Bootstrap(CancellationToken.None);
        var identityMap = new IdentityMap<IDomainEvent>();
        // NoBus publishes nothing, so events are only stored; the handler loads forms and outputs
        // back through this same repository.
        _repository = new Repository<IDomainEvent>(new EventStoreUnitOfWork<IDomainEvent>(new NoBus(), new SqliteEventStorage<IDomainEvent>(events), identityMap), identityMap);
        _formStorage = new FilesystemFormStorageRepository(_fileSystem, Path.Combine(_root, "forms"));

        await _storage.OpenAsync();
        var storageContext = new SqliteStorageContext(new DbContextOptionsBuilder().UseSqlite(_storage).Options);
        // Creates the schema that the profile service and the SMTP logging service write into.
        await storageContext.Database.EnsureCreatedAsync();

        var builder = new ContainerBuilder();
        builder.RegisterInstance(_settings);
        // A delegate, so each resolution returns the cached model current at that moment,
        // including connections a test adds after the container is built.
        builder.Register(_ => _settings.Cached).As<SettingsModel>();
        builder.RegisterInstance(_fileSystem).As<IFileSystem>();
        builder.RegisterInstance(new ProfileService(storageContext, new NoPermissionCache(), _settings.Cached, new ProfileUserDefinedService(storageContext, _settings.Cached))).As<IProfileService>();
        // The key file sits under the test folder, and the tests encrypt connection strings with
        // this same helper that the container hands out.
        _encryption = new LegacyEncryptionHelper(_fileSystem, Path.Combine(_root, "key"));
        builder.RegisterInstance(_encryption).As<IEncryptionHelper>();
        builder.RegisterInstance(new SmtpService(_settings, _encryption, new SmtpLoggingService(storageContext))).As<ISmtpService>();
        builder.RegisterType<AzureStorageConnectionFactory>().AsSelf();
        builder.RegisterType<EmailTemplateService>().As<IEmailTemplateService>();
        builder.RegisterType<OutputStrategy>().As<IOutputStrategy>();
        // AsImplementedInterfaces registers each strategy under every interface it implements, so
        // a lookup by any of them finds it.
        builder.RegisterType<FilesystemOutputStrategy>().AsImplementedInterfaces();
        builder.RegisterType<EmailOutputStrategy>().AsImplementedInterfaces();
        builder.RegisterType<AzureBlobStorageOutputStrategy>().AsImplementedInterfaces();
        builder.RegisterType<OutputItemRunner>().As<IOutputItemRunner>();
        builder.RegisterType<AttachmentItemRunner>().AsImplementedInterfaces();
        builder.RegisterType<MetadataItemRunner>().AsImplementedInterfaces();
        builder.RegisterInstance(NullLoggerFactory.Instance).As<ILoggerFactory>();
        builder.RegisterGeneric(typeof(Logger<>)).As(typeof(ILogger<>));
        _container = builder.Build();
    }

    public async Task DisposeAsync()
    {
        // The container goes first, then the SMTP server and the in-memory database; the pools are
        // cleared before the folder is deleted so no SQLite file is still held open.
        await _container.DisposeAsync();
        await _smtp.DisposeAsync();
        await _storage.DisposeAsync();
        SqliteConnection.ClearAllPools();
        Directory.Delete(_root, true);
    }

    [Fact]
    public async Task A_submitted_form_goes_to_its_folder_and_by_mail_with_its_attachment()
    {
        var folder = Path.Combine(_root, "out");
        var toFolder = new FilesystemOutputConfiguration
        {
            OutputDirectory = folder,
            Items = [new AttachmentOutputItem { AllAttachments = true }, new MetadataJsonOutputItem { FileName = "metadata" }]
        };
        var byMail = new EmailOutputConfiguration
        {
            ToAddress = "hr@example.test", Subject = "Leave request", FromAddress = "forms@example.test",
            HtmlContent = Convert.ToBase64String("<p>A leave request was approved.</p>"u8.ToArray()), BodyType = EmailBodyType.EmailContent,
            Items = [new AttachmentOutputItem { AllAttachments = true }]
        };
        var form = await SubmitAndApprove(toFolder, byMail);

        // Maps each configuration's Id to the id of the FormOutput created for it; the outputs
        // join the form in one uncommitted batch.
        var outputs = new OutputConfiguration[] { toFolder, byMail }.ToDictionary(o => o.Id, o => CreateOutput(form, o.Id));
        // Committed before running, so the form and both outputs are stored when the handler loads
        // them.
        await _repository.UnitOfWork.Commit();
        foreach (var (outputId, formOutputId) in outputs)
            await RunOutput(form, outputId, formOutputId);

        // The only .txt file is the attachment, written unchanged; the metadata file's name starts
        // with the item's FileName.
        Assert.Equal("doctor's note", File.ReadAllText(Assert.Single(Directory.GetFiles(folder, "*.txt"))));
        Assert.Contains("Annual leave", File.ReadAllText(Assert.Single(Directory.GetFiles(folder, "metadata*"))));
        var mail = Assert.Single(_smtp.Received);
        Assert.Equal("Leave request", mail.Subject);
        Assert.Equal("hr@example.test", mail.To.Mailboxes.Single().Address);
        Assert.Contains("A leave request was approved.", mail.HtmlBody);
        using (var attachment = new MemoryStream())
        {
            // The attachment is decoded from its transfer encoding before its text is compared.
            await ((MimePart)Assert.Single(mail.Attachments)).Content.DecodeToAsync(attachment);
            Assert.Equal("doctor's note", System.Text.Encoding.UTF8.GetString(attachment.ToArray()));
        }
        Assert.All(outputs.Values, id => Assert.Equal(FormOutputStatus.Successful, _repository.Get<FormOutput>(id).Status));
    }

    [Fact]
    public async Task A_submitted_form_goes_to_its_blob_container_through_its_external_connection()
    {
        using var azurite = new Azurite();
        var connection = new AzureStorageExternalConnection
        {
            Id = Guid.NewGuid(), Name = "Azurite", AuthenticationType = "AzureStorage.AuthenticationType.ConnectionString",
            ConnectionString = _encryption.Encrypt(azurite.ConnectionString)
        };
        // Added after the container was built; the SettingsModel delegate still sees it when a
        // strategy is resolved.
        _settings.Cached.ExternalConnections.Add(connection);
        var toBlob = new AzureBlobStorageOutputConfiguration
        {
            ExternalConnectionId = connection.Id, Container = "forms", OutputDirectory = "leave",
            Items = [new AttachmentOutputItem { AllAttachments = true }, new MetadataJsonOutputItem { FileName = "metadata" }]
        };
        var form = await SubmitAndApprove(toBlob);
        var formOutputId = CreateOutput(form, toBlob.Id);
        await _repository.UnitOfWork.Commit();

        await RunOutput(form, toBlob.Id, formOutputId);

        Assert.Equal(FormOutputStatus.Successful, _repository.Get<FormOutput>(formOutputId).Status);
        var container = new BlobServiceClient(azurite.ConnectionString).GetBlobContainerClient("forms");
        var blobs = container.GetBlobs().Select(b => b.Name).ToList();
        Assert.Equal("doctor's note", (await container.GetBlobClient(Assert.Single(blobs, n => n.EndsWith(".txt"))).DownloadContentAsync()).Value.Content.ToString());
        var metadata = Assert.Single(blobs, n => n.StartsWith("leave/metadata"));
        Assert.Contains("Annual leave", (await container.GetBlobClient(metadata).DownloadContentAsync()).Value.Content.ToString());
        Assert.All(blobs, n => Assert.StartsWith("leave/", n));
    }

    [Fact]
    public async Task An_output_that_cannot_be_delivered_is_recorded_as_failed()
    {
        var byMail = new EmailOutputConfiguration
        {
            ToAddress = "hr@example.test", Subject = "Leave request", FromAddress = "forms@example.test",
            HtmlContent = Convert.ToBase64String("<p>x</p>"u8.ToArray()), BodyType = EmailBodyType.EmailContent
        };
        // Mail now goes to a port from FreePort rather than to the capture server's port; delivery
        // fails there, and the handler records Failed instead of throwing.
        _settings.Cached.NotificationSettings.SmtpPort = SmtpCapture.FreePort().ToString();
        var form = await SubmitAndApprove(byMail);
        var formOutputId = CreateOutput(form, byMail.Id);
        await _repository.UnitOfWork.Commit();

        await RunOutput(form, byMail.Id, formOutputId);

        Assert.Equal(FormOutputStatus.Failed, _repository.Get<FormOutput>(formOutputId).Status);
    }

    [Fact]
    public async Task An_output_the_page_no_longer_holds_is_recorded_as_failed()
    {
        var toFolder = new FilesystemOutputConfiguration { OutputDirectory = Path.Combine(_root, "out") };
        var form = await SubmitAndApprove(toFolder);
        // No output configuration on the page carries this id, so the handler cannot find the
        // output and records Failed.
        var removed = Guid.NewGuid();
        var formOutputId = CreateOutput(form, removed);
        await _repository.UnitOfWork.Commit();

        await RunOutput(form, removed, formOutputId);

        Assert.Equal(FormOutputStatus.Failed, _repository.Get<FormOutput>(formOutputId).Status);
    }

    [Fact]
    public async Task A_mail_output_goes_to_the_forms_contact_and_each_address_of_its_list()
    {
        var byMail = new EmailOutputConfiguration
        {
            ToAddress = "{{ user.email }}; hr@example.test;", Subject = "Leave request", FromAddress = "forms@example.test",
            HtmlContent = Convert.ToBase64String("<p>x</p>"u8.ToArray()), BodyType = EmailBodyType.EmailContent
        };
        var form = await SubmitAndApprove(byMail);
        var formOutputId = CreateOutput(form, byMail.Id);
        await _repository.UnitOfWork.Commit();

        await RunOutput(form, byMail.Id, formOutputId);

        Assert.Equal(FormOutputStatus.Successful, _repository.Get<FormOutput>(formOutputId).Status);
        var mail = Assert.Single(_smtp.Received);
        Assert.Equal(["jo@example.test", "hr@example.test"], mail.To.Mailboxes.Select(m => m.Address));
    }

    [Fact]
    public async Task A_blob_output_without_a_folder_writes_at_the_root_of_its_container()
    {
        using var azurite = new Azurite();
        var connection = new AzureStorageExternalConnection
        {
            Id = Guid.NewGuid(), Name = "Azurite", AuthenticationType = "AzureStorage.AuthenticationType.ConnectionString",
            ConnectionString = _encryption.Encrypt(azurite.ConnectionString)
        };
        _settings.Cached.ExternalConnections.Add(connection);
        var toBlob = new AzureBlobStorageOutputConfiguration
        {
            ExternalConnectionId = connection.Id, Container = "forms", OutputDirectory = "",
            Items = [new MetadataJsonOutputItem { FileName = "metadata" }]
        };
        var form = await SubmitAndApprove(toBlob);
        var formOutputId = CreateOutput(form, toBlob.Id);
        await _repository.UnitOfWork.Commit();

        await RunOutput(form, toBlob.Id, formOutputId);

        Assert.Equal(FormOutputStatus.Successful, _repository.Get<FormOutput>(formOutputId).Status);
        var blobs = new BlobServiceClient(azurite.ConnectionString).GetBlobContainerClient("forms").GetBlobs().Select(b => b.Name);
        Assert.StartsWith("metadata", Assert.Single(blobs));
    }

    /// <summary>
    /// Each call adds a new page with id leave to the cached settings, so every test calls it only
    /// once.
    /// </summary>
    private async Task<Form> SubmitAndApprove(params OutputConfiguration[] outputs)
    {
        var page = new DFAPage { Id = "leave", Name = "Leave", Enabled = true };
        page.OutputSettings.Outputs.AddRange(outputs);
        _settings.Cached.AppPages.Add(page);

        // The token is tok- plus the first six hex digits of a new Guid, and the contact address
        // given here is what the user.email placeholder resolves to.
        var form = Form.Create("leave", "tok-" + Guid.NewGuid().ToString("N")[..6], "jo@example.test");
        // Takes the form through submission to approval before it is added; nothing is committed
        // here, so callers commit after adding their outputs.
        form.Submit(Guid.NewGuid());
        form.Submitted();
        form.Approve("reviewer");
        _repository.Add(form);

        // The form's data is kept under form.Id and the page id, and Commit writes the metadata
        // and the note.txt attachment that the outputs copy.
        var data = await _formStorage.CreateForm(form.Id, "leave");
        data.Metadata = new MetadataCollection { new SingleMetadataItem("leaveType") { Value = "Annual leave" } };
        await _formStorage.UpdateForm(data);
        await _formStorage.CreateAttachment(form.Id, "note.txt", new MemoryStream("doctor's note"u8.ToArray()), "leave");
        await _formStorage.Commit();
        return form;
    }

    private Guid CreateOutput(Form form, Guid outputId)
    {
        // The FormOutput gets its own Id, distinct from the page configuration's outputId, and the
        // command carries both.
        var output = FormOutput.Create(form.Id, outputId, "reviewer");
        _repository.Add(output);
        return output.Id;
    }

    private async Task RunOutput(Form form, Guid outputId, Guid formOutputId)
    {
        // A new handler is built for each run and disposed after it. It resolves strategies and
        // item runners from the container, finds the page through the cached settings and logs its
        // run under the logs folder.
        using var handler = new RunFormOutputCommandHandler(_repository, _formStorage, new NoGenerators(),
            new LegacyPageManagementService(_settings.Cached), _fileSystem,
            new FormOutputLoggerFactory(new FilesystemFormOutputRepository(Path.Combine(_root, "logs"), _fileSystem)),
            _container, NullLogger<RunFormOutputCommandHandler>.Instance);
        await handler.Handle(new RunFormOutputCommand(form.Id, outputId, formOutputId, "reviewer"), CancellationToken.None);
    }

    /// <summary>The page has no generators, so no generator strategy is ever asked for.</summary>
    private sealed class NoGenerators : IGeneratorStrategy
    {
        public Task Generate(IGenerator generator, OutputStrategyContext context) => throw new InvalidOperationException();
        public Task Render(IGenerator generator, IBundle bundle, IFormsPage page, Stream target, string userId, bool includeAttachments = false) => throw new InvalidOperationException();
    }

    /// <summary>The profile store asks nothing of indexing permissions here.</summary>
    private sealed class NoPermissionCache : IIndexingPermissionCache
    {
        public Task<IUserPermissions> GetOrAddPermissions(System.Security.Principal.IPrincipal user, bool notificationPermission = false) => throw new NotSupportedException();
        public Task ClearPermissionsForUser(string userId) => Task.CompletedTask;
        public Task ClearPermissions() => Task.CompletedTask;
        public Task ClearQueueTypePermissions(Guid queueTypeId, string queueName) => Task.CompletedTask;
    }

    private sealed class NoBus : IBus
    {
        public void Publish(object message) { }
        public void Publish(IEnumerable<object> messages) { }
        public Task Commit(CancellationToken ct = default, Guid? correlationId = null, Guid? causationId = null) => Task.CompletedTask;
        public void Rollback() { }
    }
}
