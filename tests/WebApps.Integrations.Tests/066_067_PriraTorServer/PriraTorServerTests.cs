/*
 * Tests uploads from the web app to in-process routing servers. The server helper writes a
 * configuration with an API key and named routes, each importing from its own folder under the
 * site root, and starts a RoutingWebApi there. Instances pointing at those servers are stored
 * through the legacy server service in the site's settings. Uploads go through the upload facade,
 * or through the upload-page session service with the facade registered in Autofac. Each test then
 * reads the route folders or the queue items to see where the files landed.
 */
using System.IO.Abstractions;
using Autofac;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Configuration.Models;
using PriraTor.Server.Api.Contracts.Requests;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload.Output;
using PriraTor.WebApps.Integrations.PriraTor;
using PriraTor.WebApps.Integrations.PriraTor.Authentication;
using PriraTor.WebApps.Metadata.Values;
using Server.Tests.Common;
using WebApps.Integrations.Tests.Upload;

namespace WebApps.Integrations.Tests.PriraTorServer;

/// <summary>
/// The PriraTor server integrations (066, 067): the instances and pools of the site's settings, and the
/// uploads to a routing server's route, pool or document queue through the upload facade - here to the
/// routing server's own web API (110's, started in-process over a settings file made for the test), which
/// wants the instance's API key and puts a route's files in the folder that route imports from.
/// </summary>
public sealed class PriraTorServerTests : IDisposable
{
    private readonly TestSite _site = new();
    /// <summary>
    /// Every server started by the helper is kept here so Dispose can stop it, before the site is
    /// disposed.
    /// </summary>
    private readonly List<RoutingWebApi> _servers = new();
    private readonly LegacyPriraTorServerService _service;

    /// <summary>
    /// The service reads and writes instances through the site's settings, and each test shares it
    /// with every facade it builds.
    /// </summary>
    public PriraTorServerTests() => _service = new LegacyPriraTorServerService(_site.Settings,
        new AuthenticationHandlerFactory(NullLoggerFactory.Instance), NullLogger<LegacyPriraTorServerService>.Instance);

    public void Dispose()
    {
        _servers.ForEach(server => server.Dispose());
        _site.Dispose();
    }

    /// <summary>A routing server with its API key and routes, each importing from server/route under the site.</summary>
    private RoutingWebApi server(string name, string api_key, params string[] routes)
    {
        var settings = new ApplicationConfiguration();
        // Requests to this server must carry this key. An instance stored with another key is
        // refused.
        settings.ServerSettings.ServiceApiKey = api_key;
        foreach (var route_name in routes)
        {
            // Each route imports from <site root>/<server>/<route>, the folder the input helper
            // reads back.
            var input = Directory.CreateDirectory(Path.Combine(_site.Root, name, route_name)).FullName;
            var route = new RouteConfiguration { Name = route_name, SourcePath = new PathSetting(input) { Value = input } };
            // Every route gets a new unique id.
            route.Meta.Uid = Guid.NewGuid().ToString();
            settings.Routes.Add(route);
        }
        // The server's root is <site root>/<server>, and the server just added is returned.
        _servers.Add(new RoutingWebApi(Path.Combine(_site.Root, name), settings));
        return _servers[^1];
    }

    private string[] input(string server, string route) =>
        Directory.GetFiles(Path.Combine(_site.Root, server, route)).Select(Path.GetFileName).Order(StringComparer.Ordinal).ToArray()!;

    /// <summary>
    /// Each instance holds the server's base address and an API key, which may be wrong on purpose.
    /// </summary>
    private Task<Guid> instance(string name, string endpoint, string apiKey) => _service.CreateInstance(new Instance
    {
        Name = name, Endpoint = endpoint, Authentication = new ApiKeyAuthentication { ApiKey = apiKey }
    });

    private PriraTorServerUploadFacade facade() =>
        new(_service, new PriraTorServerSimpleUsageService(), NullLogger<PriraTorServerUploadFacade>.Instance);

    private IFileInfo file(string name, string text)
    {
        // Source files are written at the site root, outside every route folder, and wrapped as
        // IFileInfo on the real file system.
        var path = Path.Combine(_site.Root, name);
        File.WriteAllText(path, text);
        return new FileSystem().FileInfo.FromFileName(path);
    }

    [Fact]
    public async Task An_upload_pages_server_output_sends_the_session_files_and_records_to_the_named_route()
    {
        // The server has two routes so the test can show that only the named route receives files.
        var routing = server("routing", "routing-key", "Accounts", "Invoices");
        var target = await instance("Routing", routing.BaseAddress, "routing-key");
        // The upload page is added straight to the cached settings. Its output destination names
        // the instance by id and the route by name.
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
        // The callback registers the server service, the usage service and the facade that the
        // page's server output needs.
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
        // Committing the session sends the file and a record of the session's metadata. The "ref"
        // value is expected in the XML file.
        Assert.True(await uploads.CommitSession("upload-2", "s1", UploadTests.user(), new MetadataCollection { new SingleMetadataItem("ref", "R-9") }, default));

        // The route's import folder, where the route loop reads them.
        Assert.Equal(new[] { "bill.pdf", "bill.xml" }, input("routing", "Invoices"));
        Assert.Empty(input("routing", "Accounts"));
        Assert.Equal("%PDF bill", File.ReadAllText(Path.Combine(_site.Root, "routing", "Invoices", "bill.pdf")));
        Assert.Contains("R-9", File.ReadAllText(Path.Combine(_site.Root, "routing", "Invoices", "bill.xml")));
    }

    [Fact]
    public async Task A_pool_target_is_uploaded_to_the_member_that_has_the_route()
    {
        // This instance's key does not match its server, so the server refuses it. It is listed
        // first in the pool.
        var refused = await instance("Wrong key", server("other", "other-key", "Invoices").BaseAddress, "not-the-key");
        var serving = await instance("Routing", server("routing", "routing-key", "Invoices").BaseAddress, "routing-key");
        _site.Settings.Cached.PriraTorServerPool.Add(new PriraTorServerPool { Id = Guid.NewGuid(), Name = "All", Enabled = true, Members = [refused, serving] });
        var pool = _site.Settings.Cached.PriraTorServerPool.Single().Id;

        // The pool's id goes where an instance id would. The file reaches the member that serves
        // the route, not the refused first member.
        await facade().Upload(pool, new TargetRoute { Name = "Invoices" }, [file("a.pdf", "A")], default);

        Assert.Equal(new[] { "a.pdf" }, input("routing", "Invoices"));
        Assert.Empty(input("other", "Invoices"));
        // A route that no member has makes the upload throw.
        await Assert.ThrowsAsync<InvalidOperationException>(() =>
            facade().Upload(pool, new TargetRoute { Name = "Nowhere" }, [file("b.pdf", "B")], default));
    }

    [Fact]
    public async Task An_upload_to_an_instance_without_a_route_id_or_name_is_refused()
    {
        var target = await instance("Routing", server("routing", "routing-key", "Invoices").BaseAddress, "routing-key");

        // A TargetRoute with neither an id nor a name is refused before anything is sent, as the
        // empty folder below shows.
        await Assert.ThrowsAsync<InvalidOperationException>(() => facade().Upload(target, new TargetRoute(), [file("d.pdf", "D")], default));
        Assert.Empty(input("routing", "Invoices"));
    }

    [Fact]
    public async Task Files_sent_to_a_document_queue_become_one_item_with_the_subject()
    {
        // This server has no routes. A document queue is created on it directly through its queue
        // client.
        var routing = server("routing", "routing-key");
        var queue = await routing.Queues().CreateQueueAsync(new CreateDocumentQueueRequest { Name = "Review" });
        var target = await instance("Routing", routing.BaseAddress, "routing-key");
        // The instance and its key are kept in the site's settings file.
        var reloaded = new PriraTor.WebApps.Administration.Infrastructure.SettingsManager(
            Path.Combine(_site.Root, "settings.xml"), Path.Combine(_site.Root, "backups"), new FileSystem(), null!);
        var stored = new LegacyPriraTorServerService(reloaded, new AuthenticationHandlerFactory(NullLoggerFactory.Instance),
            NullLogger<LegacyPriraTorServerService>.Instance).GetInstances().Single();
        Assert.Equal((target, "routing-key"), (stored.Id, Assert.IsType<ApiKeyAuthentication>(stored.Authentication).ApiKey));

        Assert.Equal(new[] { "Review" }, (await _service.GetQueues(target, default)).Select(q => q.Name));
        // Two files and the subject in the final argument become a single queue item.
        await facade().UploadToDocumentQueue(target, queue.Id, [file("c.pdf", "C"), file("c.xml", "<x/>")], default, "Claim 42");

        var item = Assert.Single(await routing.Queues().GetItemListAsync(queue.Id));
        Assert.Equal("Claim 42", item.Subject);
        Assert.Equal(new[] { "c.pdf", "c.xml" }, item.Files.Select(f => f.Name).Order());
    }
}
