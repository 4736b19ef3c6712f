/*
 * Each test stands up a TestSite and an Azurite emulator and adds an upload page with a folder
 * output and a blob output to the site's cached settings. It then resolves IUploadService from an
 * Autofac container wired the way the web app wires it. A test creates a session, adds files, and
 * commits as a user whose claim matches a stored profile. It then inspects the output folder, the
 * blob container and the session folder. SettingsModel is resolved through a delegate over the
 * cached settings, so edits made before the service is resolved are what the outputs see.
 */
using System.IO.Abstractions;
using System.Security.Claims;
using Autofac;
using Azure.Storage.Blobs;
using Microsoft.Extensions.Configuration;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Account.Profile.Sqlite.Services;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload.Output;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.App.Upload;
using PriraTor.WebApps.App.Upload.Outputs;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Metadata.Values;
using ProfileDto = PriraTor.WebApps.Administration.Storage.Dto.Profiles.Profile;

namespace WebApps.Integrations.Tests.Upload;

/// <summary>
/// The upload app (028): files added to a session of an upload page and the session committed are sent to every
/// output the page defines, by the executors registered as the web app registers them - a folder on this
/// machine, and an Azure Blob container (037's blob file system, on Azurite) reached through the page's
/// external connection.
/// </summary>
public sealed class UploadTests : IDisposable
{
    private readonly TestSite _site = new();
    private readonly Azurite _azurite = new();

    public void Dispose()
    {
        _azurite.Dispose();
        _site.Dispose();
    }

    /// <summary>
    /// Each call builds its own container, so services from two calls share no state. The optional
    /// callback runs last, and with Autofac the last registration of a service becomes its default,
    /// so a caller can replace any of the registrations above.
    /// </summary>
    internal static IUploadService UploadService(TestSite site, Action<ContainerBuilder>? register = null)
    {
        var _site = site;
        var builder = new ContainerBuilder();
        builder.RegisterInstance<IFileSystem>(new FileSystem());
        builder.RegisterInstance(_site.Settings);
        builder.Register(_ => _site.Settings.Cached).As<SettingsModel>();
        builder.RegisterInstance(_site.Encryption).As<IEncryptionHelper>();
        builder.RegisterType<AzureStorageConnectionFactory>().AsSelf();
        builder.Register(c => new LegacyPageManagementService(c.Resolve<SettingsModel>())).As<IPageManagementService>();
        // The profile service reads the site's storage; the committed record takes the user's
        // email from the profile stored by AddUser.
        builder.Register(c => new ProfileService(_site.Storage(), null!, c.Resolve<SettingsModel>(), null!)).As<IProfileService>();
        builder.Register(_ => new ConfigurationService(new ConfigurationBuilder().Build(), _site.Settings)).AsSelf();
        builder.RegisterType<UploadService>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<OutputResolvingFactory>().AsSelf().InstancePerDependency();
        // Scans UploadService's assembly for every class that closes IUploadOutputExecutor<>, so
        // each output destination type gets its executor without being listed here.
        builder.RegisterAssemblyTypes(typeof(UploadService).Assembly)
            .Where(t => t.GetInterfaces().Any(i => i.IsClosedTypeOf(typeof(IUploadOutputExecutor<>))))
            .AsImplementedInterfaces()
            .InstancePerDependency();
        register?.Invoke(builder);
        return builder.Build().Resolve<IUploadService>();
    }

    private IUploadService uploadService() => UploadService(_site);

    /// <summary>
    /// The connection string is encrypted with the site's encryption helper, the same one
    /// registered for the service. The container argument becomes the blob output's Container, and
    /// one test passes "" to make that output fail.
    /// </summary>
    private async Task<(string Sessions, string Folder, Guid Connection)> uploadPage(string container)
    {
        var sessions = Path.Combine(_site.Root, "sessions");
        var folder = Path.Combine(_site.Root, "out");
        var connection = new AzureStorageExternalConnection
        {
            Id = Guid.NewGuid(),
            Name = "Azurite",
            AuthenticationType = "AzureStorage.AuthenticationType.ConnectionString",
            ConnectionString = _site.Encryption.Encrypt(_azurite.ConnectionString)
        };
        _site.Settings.Cached.ExternalConnections.Add(connection);
        _site.Settings.Cached.AppPages.Add(new FUAPage
        {
            Id = "upload-1",
            Name = "Invoices",
            SessionsDirectory = sessions,
            OutputDestinations =
            [
                new FUAFileSystemOutputDestination { Enabled = true, OutputName = "Folder", OutputDirectory = folder },
                new FUAAzureBlobStorageOutputDestination
                {
                    Enabled = true, OutputName = "Blob", ExternalConnectionId = connection.Id, Container = container, Directory = "incoming"
                }
            ]
        });
        await AddUser(_site);
        return (sessions, folder, connection.Id);
    }

    /// <summary>
    /// The profile's IdentityId is the same value that user() puts in its NameIdentifier claim.
    /// </summary>
    internal static async Task AddUser(TestSite site)
    {
        await using var storage = site.Storage();
        storage.Profiles.Add(new ProfileDto { Id = Guid.NewGuid(), IdentityId = "user-7", DisplayName = "Ada Clerk", Email = "ada@example.org" });
        await storage.SaveChangesAsync();
    }

    internal static ClaimsPrincipal user() => new(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, "user-7")], "test"));

    [Fact]
    public async Task A_committed_session_is_sent_to_the_folder_and_the_blob_container_and_then_removed()
    {
        var (sessions, folder, _) = await uploadPage("uploads");
        var service = uploadService();

        await service.CreateSession("upload-1", "s1");
        var added = await service.AddFileToSession("upload-1", "s1", "invoice.pdf", new MemoryStream("%PDF-1.4 invoice"u8.ToArray()), default);
        // A second file under the same name is kept; in the outputs it becomes invoice_1.pdf with
        // its own invoice_1.xml.
        await service.AddFileToSession("upload-1", "s1", "invoice.pdf", new MemoryStream("%PDF-1.4 second"u8.ToArray()), default);
        Assert.Equal("invoice.pdf", added.Name);

        var metadata = new MetadataCollection { new SingleMetadataItem("account", "AC-7") };
        Assert.True(await service.CommitSession("upload-1", "s1", user(), metadata, default));

        Assert.Equal("%PDF-1.4 invoice", File.ReadAllText(Path.Combine(folder, "invoice.pdf")));
        Assert.Equal("%PDF-1.4 second", File.ReadAllText(Path.Combine(folder, "invoice_1.pdf")));
        var record = File.ReadAllText(Path.Combine(folder, "invoice.xml"));
        Assert.Contains("AC-7", record);
        Assert.Contains("<ProcessedByEmail>ada@example.org</ProcessedByEmail>", record);

        var blobs = new BlobServiceClient(_azurite.ConnectionString).GetBlobContainerClient("uploads");
        // The ordinal sort puts "invoice.xml" before "invoice_1.pdf" because '.' sorts before '_',
        // which gives the order expected below.
        var names = blobs.GetBlobs().Select(b => b.Name).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        Assert.Equal(new[] { "incoming/invoice.pdf", "incoming/invoice.xml", "incoming/invoice_1.pdf", "incoming/invoice_1.xml" }, names);
        Assert.Equal("%PDF-1.4 second", (await blobs.GetBlobClient("incoming/invoice_1.pdf").DownloadContentAsync()).Value.Content.ToString());
        Assert.Contains("AC-7", (await blobs.GetBlobClient("incoming/invoice.xml").DownloadContentAsync()).Value.Content.ToString());

        // After a successful commit, the session's folder is gone.
        Assert.False(Directory.Exists(Path.Combine(sessions, "s1")));
    }

    [Fact]
    public async Task Session_files_sharing_a_base_name_are_each_sent_with_a_record_of_their_own_name()
    {
        var (_, folder, _) = await uploadPage("uploads");
        var service = uploadService();
        await service.CreateSession("upload-1", "s5");
        await service.AddFileToSession("upload-1", "s5", "scan.pdf", new MemoryStream("scan.pdf"u8.ToArray()), default);
        await service.AddFileToSession("upload-1", "s5", "scan.tif", new MemoryStream("scan.tif"u8.ToArray()), default);

        Assert.True(await service.CommitSession("upload-1", "s5", user(), new MetadataCollection(), default));

        var blobs = new BlobServiceClient(_azurite.ConnectionString).GetBlobContainerClient("uploads");
        // Pairs each output's file names with a reader, so the same checks run on the folder and
        // the blob container; blob names are stripped of the "incoming/" prefix first.
        var outputs = new (string[] Names, Func<string, string> Read)[]
        {
            (Directory.GetFiles(folder).Select(f => Path.GetFileName(f)).ToArray(), name => File.ReadAllText(Path.Combine(folder, name))),
            (blobs.GetBlobs().Select(b => b.Name["incoming/".Length..]).ToArray(),
                name => blobs.GetBlobClient("incoming/" + name).DownloadContent().Value.Content.ToString())
        };
        foreach (var (names, read) in outputs)
        {
            // Each file keeps its extension, and the record of its own base name names it.
            var files = names.Where(n => Path.GetExtension(n) != ".xml").ToArray();
            Assert.Equal(new[] { ".pdf", ".tif" }, files.Select(Path.GetExtension).OrderBy(e => e));
            // Four names means two files and two records: each file has a record of its own.
            Assert.Equal(4, names.Length);
            foreach (var file in files)
                Assert.Contains($"<FileName>{read(file)}</FileName>", read(Path.ChangeExtension(file, "xml")));
        }
    }

    [Fact]
    public async Task A_blob_output_without_a_folder_writes_to_the_container_root()
    {
        await uploadPage("uploads");
        // The blob output's Directory is cleared on the live page object before the service is
        // resolved.
        _site.Settings.Cached.AppPages.OfType<FUAPage>().Single().OutputDestinations
            .OfType<FUAAzureBlobStorageOutputDestination>().Single().Directory = "";
        var service = uploadService();
        await service.CreateSession("upload-1", "s6");
        await service.AddFileToSession("upload-1", "s6", "invoice.pdf", new MemoryStream("%PDF-1.4"u8.ToArray()), default);

        Assert.True(await service.CommitSession("upload-1", "s6", user(), new MetadataCollection(), default));

        var blobs = new BlobServiceClient(_azurite.ConnectionString).GetBlobContainerClient("uploads");
        // With no directory, the names have no "incoming/" prefix.
        Assert.Equal(new[] { "invoice.pdf", "invoice.xml" }, blobs.GetBlobs().Select(b => b.Name).OrderBy(n => n, StringComparer.Ordinal));
    }

    [Fact]
    public async Task A_session_whose_output_fails_is_kept_and_the_commit_reports_failure()
    {
        var (sessions, folder, _) = await uploadPage("");
        var service = uploadService();
        await service.CreateSession("upload-1", "s2");
        await service.AddFileToSession("upload-1", "s2", "a.txt", new MemoryStream("x"u8.ToArray()), default);

        // The blob output has no container to write to; the folder output still gets the file.
        Assert.False(await service.CommitSession("upload-1", "s2", user(), new MetadataCollection(), default));
        // The folder output still wrote the file, and because the commit failed, the session
        // folder still holds the original.
        Assert.True(File.Exists(Path.Combine(folder, "a.txt")));
        Assert.True(File.Exists(Path.Combine(sessions, "s2", "a.txt")));
    }

    [Fact]
    public async Task File_names_that_leave_the_session_folder_are_refused()
    {
        await uploadPage("uploads");
        var service = uploadService();
        await service.CreateSession("upload-1", "s3");

        // Both the file name and the session id climb out of their folder with "..", and each is
        // rejected with ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() =>
            service.AddFileToSession("upload-1", "s3", "../../escape.txt", new MemoryStream("x"u8.ToArray()), default));
        await Assert.ThrowsAsync<ArgumentException>(() => service.CreateSession("upload-1", "../outside"));
    }
}
