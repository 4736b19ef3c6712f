using System.Net;
using System.Net.Sockets;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Forms;
using PriraTor.WebApps.License;
using PriraTor.WebApps.SettingsMigration;
using PriraTor.WebApps.Web;
using PriraTor.WebApps.Web.Bootstrap;
using PriraTor.WebApps.Web.Bootstrap.Features;

namespace WebApps.Web.Tests;

/// <summary>
/// The web app as Program starts it (the host with Startup over Autofac, the content root a temporary folder, the server
/// on 127.0.0.1), but for its start: the app's own start stops where it loads the Aspose licence (its resource was not
/// shipped and the Aspose stand-ins refuse a licence), so the tests begin behind that check and run the start's other
/// steps, in Bootstrap's order, with the parts the container holds.
/// </summary>
public sealed class WebApp : IAsyncLifetime
{
    /// <summary>
    /// Asks every tenth of a second, up to the given number of times, until the host has done what the test waits for.
    /// </summary>
    public static async Task Until(Func<Task<bool>> done, string failure, int tenths = 300)
    {
        for (var waited = 0; waited < tenths; waited++)
        {
            if (await done())
                return;
            await Task.Delay(100);
        }
        Assert.Fail(failure);
    }

    public string Folder { get; } = Directory.CreateTempSubdirectory("webapp-").FullName;
    public Uri Address { get; } = new($"http://127.0.0.1:{freePort()}");
    public IHost Host { get; private set; } = null!;

    public async Task InitializeAsync()
    {
        // The settings the app starts from: its SMTP listener (which starts with the app) on a free port, not on 25.
        var settings = new SettingsManager(Path.Combine(Folder, "App_Data", "settings.xml"), Path.Combine(Folder, "App_Data", "Backups", "Settings"),
            new System.IO.Abstractions.FileSystem(), null);
        settings.Cached.SMTPSettings.Port = freePort();
        await settings.Save();

        Host = Microsoft.Extensions.Hosting.Host.CreateDefaultBuilder(new[] { "--contentRoot", Folder, "--urls", Address.ToString(), "--EnvironmentDirectory:Path", Folder })
            .UseServiceProviderFactory(new AutofacServiceProviderFactory())
            .ConfigureWebHostDefaults(web => web.UseStartup<Startup>())
            .ConfigureContainer<ContainerBuilder>(builder => builder.RegisterType<TestThumbnails>()
                .As<PriraTor.WebApps.FileManagement.ThumbnailGenerator.IThumbnailGenerator>().SingleInstance())
            .ConfigureServices(services =>
            {
                services.Remove(services.Single(d => d.ImplementationType == typeof(WebAppsHostedService)));
                services.AddHostedService<StartBehindAsposeLicence>();
            })
            .Build();
        await Host.StartAsync();
    }

    public async Task DisposeAsync()
    {
        await Host.StopAsync();
        Host.Dispose();
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }

    /// <summary>
    /// The name ending of documents whose thumbnails the test generator draws: the app's own generators draw with
    /// System.Drawing, which runs only on Windows.
    /// </summary>
    public const string TestThumbnailExtension = ".thumbtest";

    public HttpClient Client(bool cookies = true) => new(new HttpClientHandler { UseCookies = cookies, AllowAutoRedirect = false }) { BaseAddress = Address };

    private static int freePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>Draws a document's thumbnail as the document's own first bytes.</summary>
    private sealed class TestThumbnails : PriraTor.WebApps.FileManagement.ThumbnailGenerator.IThumbnailGenerator
    {
        public bool CanCreate(string filename) => filename.EndsWith(TestThumbnailExtension);

        public async Task Generate(Stream inFile, Stream outFile)
        {
            var head = new byte[Math.Min(inFile.Length, 64)];
            await inFile.ReadExactlyAsync(head);
            await outFile.WriteAsync(head);
        }

        public string ToolName => "WebApps.Web.Tests";
    }

    /// <summary>Bootstrap.Run's steps but the Aspose licences.</summary>
    private sealed class StartBehindAsposeLicence(ILifetimeScope scope) : IHostedService
    {
        public async Task StartAsync(CancellationToken cancellationToken)
        {
            await scope.Resolve<LicenseBootstrap>().Run();
            await scope.Resolve<StorageBootstrap>().Run(cancellationToken);
            var migrator = scope.Resolve<ISettingsMigrator>();
            await migrator.RunPreloadMigrations();
            await scope.Resolve<SettingsManager>().Load();
            await migrator.RunPostloadMigrations();
            using (var pools = scope.BeginLifetimeScope())
            {
                var poolManager = pools.Resolve<ILicensePoolManager>();
                await poolManager.UpdatePools(cancellationToken);
                await poolManager.UpdateRequiresThroughtput();
            }
            await Task.WhenAll(scope.Resolve<PriraTor.WebApps.Indexing.Bootstrap>().Run(cancellationToken), scope.Resolve<FormsBootstrap>().Run(cancellationToken));
            await scope.Resolve<SmtpBootstrap>().Run(cancellationToken);
            await scope.Resolve<PaymentsBootstrap>().Run(cancellationToken);
            await scope.Resolve<PriraTor.WebApps.Web.Scheduler.Scheduler>().Start(cancellationToken);
        }

        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }
}

[CollectionDefinition("Web app")]
public class WebAppCollection : ICollectionFixture<WebApp>;
