using System.IO.Abstractions;
using Autofac;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload.Output;
using PriraTor.WebApps.Integrations.PriraTor;
using PriraTor.WebApps.Integrations.PriraTor.Authentication;
using PriraTor.WebApps.Metadata.Values;
using Stubs.RoutingServerApi;
using WebApps.Integrations.Tests.Upload;

namespace WebApps.Integrations.Tests.PriraTorServer;

/// <summary>
/// The PriraTor server integrations (066, 067): the instances and pools of the site's settings, and the
/// uploads to a routing server's route, pool or document queue through the upload facade - here to the
/// routing-server API stand-in in stubs/, which records what it receives and wants the instance's API key.
/// </summary>
public sealed class PriraTorServerTests : IAsyncLifetime, IDisposable
{
    private readonly TestSite _site = new();
    private RoutingServer _server = null!;
    private LegacyPriraTorServerService _service = null!;

    public async Task InitializeAsync()
    {
        _server = await RoutingServer.StartAsync("routing-key");
        _service = new LegacyPriraTorServerService(_site.Settings, new AuthenticationHandlerFactory(NullLoggerFactory.Instance),
            NullLogger<LegacyPriraTorServerService>.Instance);
    }

    public async Task DisposeAsync() => await _server.DisposeAsync();

    public void Dispose() => _site.Dispose();

    private Task<Guid> instance(string name, string endpoint, string apiKey) => _service.CreateInstance(new Instance
    {
        Name = name, Endpoint = endpoint, Authentication = new ApiKeyAuthentication { ApiKey = apiKey }
    });

    private PriraTorServerUploadFacade facade() =>
        new(_service, new PriraTorServerSimpleUsageService(), NullLogger<PriraTorServerUploadFacade>.Instance);

    private IFileInfo file(string name, string text)
    {
        var path = Path.Combine(_site.Root, name);
        File.WriteAllText(path, text);
        return new FileSystem().FileInfo.FromFileName(path);
    }

    [Fact]
    public async Task An_upload_pages_server_output_sends_the_session_files_and_records_to_the_named_route()
    {
        _server.AddRoute("Accounts");
        var invoices = _server.AddRoute("Invoices");
        var target = await instance("Routing", _server.BaseUrl, "routing-key");
        _site.Settings.Cached.AppPages.Add(new FUAPage
        {
            Id = "upload-2",
            SessionsDirectory = Path.Combine(_site.Root, "sessions"),
            OutputDestinations =
            [
                new FUAPriraTorServerOutputDestination
                {
                    Enabled = true, OutputName = "Server",
                    Configuration = new PriraTorServerUploadConfiguration { TargetId = target, RouteName = "Invoices" }
                }
            ]
        });
        await UploadTests.AddUser(_site);
        var uploads = UploadTests.UploadService(_site, builder =>
        {
            builder.RegisterInstance<ILoggerFactory>(NullLoggerFactory.Instance);
            builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
            builder.RegisterInstance<IPriraTorServerService>(_service);
            builder.RegisterInstance<IPriraTorServerUsageService>(new PriraTorServerSimpleUsageService());
            builder.RegisterType<PriraTorServerUploadFacade>().As<IPriraTorServerUploadFacade>();
        });

        await uploads.CreateSession("upload-2", "s1");
        await uploads.AddFileToSession("upload-2", "s1", "bill.pdf", new MemoryStream("%PDF bill"u8.ToArray()), default);
        Assert.True(await uploads.CommitSession("upload-2", "s1", UploadTests.user(), new MetadataCollection { new SingleMetadataItem("ref", "R-9") }, default));

        Assert.Equal(new[] { "bill.pdf", "bill.xml" }, _server.Files.Select(f => f.FileName).OrderBy(n => n, StringComparer.Ordinal));
        Assert.All(_server.Files, f => Assert.Equal(invoices.Uid, f.Target));
        Assert.Equal("%PDF bill", System.Text.Encoding.UTF8.GetString(_server.Files.Single(f => f.FileName == "bill.pdf").Content));
        Assert.Contains("R-9", System.Text.Encoding.UTF8.GetString(_server.Files.Single(f => f.FileName == "bill.xml").Content));
    }

    [Fact]
    public async Task A_pool_target_is_uploaded_to_the_member_that_has_the_route()
    {
        await using var other = await RoutingServer.StartAsync("other-key");
        var route = _server.AddRoute("Invoices");
        var refused = await instance("Wrong key", other.BaseUrl, "not-the-key");
        var serving = await instance("Routing", _server.BaseUrl, "routing-key");
        _site.Settings.Cached.PriraTorServerPool.Add(new PriraTorServerPool { Id = Guid.NewGuid(), Name = "All", Enabled = true, Members = [refused, serving] });
        var pool = _site.Settings.Cached.PriraTorServerPool.Single().Id;

        await facade().Upload(pool, new TargetRoute { Name = "Invoices" }, [file("a.pdf", "A")], default);

        Assert.Equal(("a.pdf", route.Uid), (Assert.Single(_server.Files).FileName, _server.Files[0].Target));
        Assert.Empty(other.Files);
        await Assert.ThrowsAsync<InvalidOperationException>(() =>
            facade().Upload(pool, new TargetRoute { Name = "Nowhere" }, [file("b.pdf", "B")], default));
    }

    [Fact]
    public async Task Files_sent_to_a_document_queue_become_one_item_with_the_subject()
    {
        var queue = _server.AddQueue("Review");
        var target = await instance("Routing", _server.BaseUrl, "routing-key");
        // The instance and its key are kept in the site's settings file.
        var reloaded = new PriraTor.WebApps.Administration.Infrastructure.SettingsManager(
            Path.Combine(_site.Root, "settings.xml"), Path.Combine(_site.Root, "backups"), new FileSystem(), null!);
        var stored = new LegacyPriraTorServerService(reloaded, new AuthenticationHandlerFactory(NullLoggerFactory.Instance),
            NullLogger<LegacyPriraTorServerService>.Instance).GetInstances().Single();
        Assert.Equal((target, "routing-key"), (stored.Id, Assert.IsType<ApiKeyAuthentication>(stored.Authentication).ApiKey));

        Assert.Equal(new[] { "Review" }, (await _service.GetQueues(target, default)).Select(q => q.Name));
        await facade().UploadToDocumentQueue(target, queue.Id, [file("c.pdf", "C"), file("c.xml", "<x/>")], default, "Claim 42");

        Assert.All(_server.Files, f => Assert.Equal((queue.Id.ToString(), "Claim 42"), (f.Target, f.Subject)));
        Assert.Equal(2, _server.Files.Count);
    }
}
