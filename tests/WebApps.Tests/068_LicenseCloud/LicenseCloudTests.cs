/*
 * Tests the cloud licence sync and the licence pool manager on a ThroughputHost whose services
 * wire the capture, indexing, forms and app-credit throughput parts. The indexing and forms read
 * models sit in their own SQLite files under the host root. The licence service URL is pointed at
 * a local listener that refuses every sync and records each request. The tests therefore assert on
 * what was sent and on what the refusal leaves behind: licence, settings file and pools. All tests
 * share the Throughput collection, so xUnit runs them one at a time, which the process-wide
 * environment variable needs.
 */
using System.IO.Abstractions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Capture;
using PriraTor.WebApps.Capture.Devices;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.EF.Model;
using PriraTor.WebApps.Forms.EF.Sqlite;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.License;
using PriraTor.WebApps.License.Cloud;
using WebApps.Tests.Throughput;
using static WebApps.Tests.Throughput.ThroughputHost;
using AppCreditTp = PriraTor.WebApps.AppCredit.Throughput;
using FormsTp = PriraTor.WebApps.Forms.Throughput;
using IndexingTp = PriraTor.WebApps.Indexing.Throughput;
using CaptureTp = PriraTor.WebApps.Capture.Throughput;
using AppCreditDto = PriraTor.WebApps.Administration.Storage.Dto.Throughput.AppCredit;
using FormsDto = PriraTor.WebApps.Administration.Storage.Dto.Throughput.Forms;
using IndexingDto = PriraTor.WebApps.Administration.Storage.Dto.Throughput.Indexing;

namespace WebApps.Tests.LicenseCloud;

/// <summary>
/// The cloud licence (068) as the web app joins it: LicenseCloudService over the settings, the licence manager,
/// the indexing and forms read models and the administration storage (all SQLite here), and LicensePoolManager
/// over the capture, indexing, forms and app-credit throughput parts. The licence server is a local listener that
/// refuses; no key is made, so every licence here stays unsigned.
/// </summary>
[Collection("Throughput")]
public class LicenseCloudTests : IDisposable
{
    /// <summary>
    /// Records each request as an access token and a JSON body; the tests read both back through
    /// Requests.
    /// </summary>
    private readonly RefusingLicenceServer _server = new();
    /// <summary>
    /// The previous value is kept so Dispose can restore the environment variable for the rest of
    /// the process.
    /// </summary>
    private readonly string? _previousUrl = Environment.GetEnvironmentVariable("NORVETRA_LICENSE_SERVICE_URL");
    private readonly ThroughputHost _host;

    public LicenseCloudTests()
    {
        // Set before the host and the service are built, so the service's sync requests reach the
        // local listener, as the single recorded request in each test shows.
        Environment.SetEnvironmentVariable("NORVETRA_LICENSE_SERVICE_URL", _server.Url);
        _host = new ThroughputHost(services =>
        {
            // Handlers are taken from each throughput part's assemblies, both where its commands
            // live and where its repository lives, so the commands and queries of all four parts
            // find their handlers.
            services.AddMediatR(cfg => cfg.RegisterServicesFromAssemblies(
                typeof(AppCreditTp.PoolUpdater).Assembly, typeof(AppCreditTp.AppCreditQuotaRepository).Assembly,
                typeof(FormsTp.PoolUpdater).Assembly, typeof(FormsTp.ThroughputRepository).Assembly,
                typeof(IndexingTp.PoolUpdater).Assembly, typeof(IndexingTp.QuotaRepository).Assembly,
                typeof(CaptureFacade).Assembly, typeof(CaptureTp.ThroughputRepository).Assembly));
            services.AddTransient<AppCreditTp.IQuotaRepository, AppCreditTp.AppCreditQuotaRepository>();
            services.AddTransient<AppCreditTp.IPoolUpdater, AppCreditTp.PoolUpdater>();
            services.AddTransient<AppCreditTp.IAppCreditQuotaFacade, AppCreditTp.AppCreditQuotaFacade>();
            services.AddTransient<FormsTp.IThroughputRepository, FormsTp.ThroughputRepository>();
            services.AddTransient<FormsTp.IPoolUpdater, FormsTp.PoolUpdater>();
            services.AddTransient<FormsTp.IQuotaFacade, FormsTp.QuotaFacade>();
            services.AddTransient<IndexingTp.IQuotaRepository, IndexingTp.QuotaRepository>();
            services.AddTransient<IndexingTp.IPoolUpdater, IndexingTp.PoolUpdater>();
            // The indexing facade's event-store repository is only used when an item is processed, which no
            // job here does.
            services.AddTransient<IndexingTp.IQuotaFacade>(sp => new IndexingTp.QuotaFacade(
                sp.GetRequiredService<ILicenseManager>(), sp.GetRequiredService<MediatR.IMediator>(), null!,
                new LegacyPageManagementService(sp.GetRequiredService<PriraTor.WebApps.Administration.Infrastructure.SettingsManager>().Cached)));
            services.AddTransient<CaptureTp.IThroughputRepository, CaptureTp.ThroughputRepository>();
            services.AddSingleton<IFileSystem, FileSystem>();
            // The device list file is kept under the host root, alongside the settings and
            // databases.
            services.AddSingleton<ICaptureDevicesService>(sp => new CaptureDeviceService(sp.GetRequiredService<IFileSystem>(),
                Path.Combine(sp.GetRequiredService<ThroughputHost>().Root, "devices.xml"), sp.GetRequiredService<ILicenseManager>()));
            // The web host's FileCreationFacade (089) stores captured files; no job here stores one.
            services.AddSingleton<PriraTor.WebApps.FileManagement.IFileCreationFacade>(_ => null!);
            services.AddTransient<ICaptureFacade, CaptureFacade>();
            // The pool manager is a singleton, so the instance the pool test resolves is the one
            // the licence service was built with.
            services.AddSingleton<ILicensePoolManager, LicensePoolManager>();
            services.AddSingleton<LicenseCloudService>();
        });
        var root = _host.Root;

        // Pooling is off so each closed connection releases its file; the read models get their
        // own files, separate from the administration storage.
        var indexing = new DbContextOptionsBuilder().UseSqlite($"Data Source={Path.Combine(root, "indexing.db")};pooling=false;").Options;
        var forms = new DbContextOptionsBuilder().UseSqlite($"Data Source={Path.Combine(root, "forms.db")};pooling=false;").Options;
        _indexing = new IndexingSqliteReadContext(indexing);
        _forms = new FormsSqliteReadContext(forms);
        // EnsureCreated builds each read-model schema from its context's model; the job-sync test
        // fills these tables directly.
        _indexing.Database.EnsureCreated();
        _forms.Database.EnsureCreated();
        // Built before any licence is loaded, as the app builds its singletons at start: the capture facade
        // refuses to be made under a licence that is not valid.
        _service = service();
    }

    private readonly LicenseCloudService _service;

    private readonly IndexingReadContext _indexing;
    private readonly FormsReadContext _forms;

    /// <summary>
    /// Builds the service from the host's file system, licence manager, settings, configuration and
    /// pool manager, the two read contexts and a fresh administration storage context.
    /// </summary>
    private LicenseCloudService service() => new(
        _host.Services.GetRequiredService<IFileSystem>(), _host.Licences, _host.Settings,
        _host.Services.GetRequiredService<ILicensePoolManager>(), _indexing, _forms, _host.Storage(), _host.Configuration);

    public void Dispose()
    {
        // A null saved value removes the variable again, as it was before the test.
        Environment.SetEnvironmentVariable("NORVETRA_LICENSE_SERVICE_URL", _previousUrl);
        // The read contexts and the listener are disposed before the host, whose root holds their
        // files.
        _indexing.Dispose();
        _forms.Dispose();
        _server.Dispose();
        _host.Dispose();
    }

    /// <summary>
    /// Loads a licence with quotas of 20 for RIA, 30 for DFA and 40 for AppCredits. It stores an
    /// access token, a refresh token and licence id 7 in the cloud settings and saves the settings
    /// file, so a sync has something to send. It returns the loaded licence object so a test can
    /// check it is still the current one afterwards.
    /// </summary>
    private async Task<PriraTor.WebApps.Licensing.License> withLicenceAndToken()
    {
        _host.LoadLicence(("RIA", Option("Quota", "20")), ("DFA", Option("Quota", "30")), ("AppCredits", Option("Quota", "40")));
        var config = _host.Settings.Cached.CloudLicenseConfiguration;
        config.AccessToken = "access-token";
        config.RefreshToken = "refresh-token";
        config.LicenseId = 7;
        await _host.Settings.Save();
        return _host.Licences.License!;
    }

    [Fact]
    public async Task A_sync_against_the_refusing_licence_server_ends_in_the_refusal_and_keeps_the_old_licence_and_settings()
    {
        var licence = await withLicenceAndToken();
        // The settings file text is captured before the sync so the test can prove the refused
        // sync did not rewrite it.
        var settingsFile = await File.ReadAllTextAsync(Path.Combine(_host.Root, "settings.xml"));

        // With jobSync false the service still sends one request, and the listener's refusal
        // surfaces as an exception whose message carries the refusal.
        var refusal = await Assert.ThrowsAsync<Exception>(() => _service.CheckLicense(jobSync: false));

        Assert.Contains("Licence refused", refusal.Message);
        // Exactly one request: the stored access token travels as the token, and the stored
        // refresh token travels inside the JSON body.
        var (token, body) = Assert.Single(_server.Requests);
        Assert.Equal("access-token", token);
        Assert.Equal("refresh-token", (string?)JObject.Parse(body)["RefreshToken"]);
        // The same licence object stays loaded, and it stays invalid because it carries no
        // matching signature.
        Assert.Same(licence, _host.Licences.License);
        Assert.False(_host.Licences.Status.Valid);
        var config = _host.Settings.Cached.CloudLicenseConfiguration;
        // The refusal leaves the refresh token and licence id as stored and sets no last-sync
        // time.
        Assert.Equal(("refresh-token", 7, (DateTimeOffset?)null), (config.RefreshToken, config.LicenseId, config.LastSynced));
        Assert.Equal(settingsFile, await File.ReadAllTextAsync(Path.Combine(_host.Root, "settings.xml")));
    }

    [Fact]
    public async Task Without_an_access_token_nothing_is_sent()
    {
        // With no access token stored, CheckLicense returns false without contacting the listener.
        Assert.False(await _service.CheckLicense());
        Assert.Empty(_server.Requests);
    }

    [Fact]
    public async Task A_manual_token_replaces_the_stored_one_and_drops_its_refresh_token()
    {
        await withLicenceAndToken();

        // A token passed in replaces the stored one for this request, and the refresh token sent
        // with it is the empty string rather than the stored one.
        await Assert.ThrowsAsync<Exception>(() => _service.CheckLicense("new-token", jobSync: false));

        var (token, body) = Assert.Single(_server.Requests);
        Assert.Equal("new-token", token);
        Assert.Equal("", (string?)JObject.Parse(body)["RefreshToken"]);
    }

    [Fact]
    public async Task The_pool_manager_opens_each_throughput_pool_from_the_licence_limits_and_the_unsigned_licence_is_refused()
    {
        // Resolved from the host, so this is the same singleton the licence service holds.
        var poolManager = _host.Services.GetRequiredService<ILicensePoolManager>();
        _host.LoadLicence(
            ("MCD", Option("Quota", "10")),
            ("RIA", Option("Quota", "20")),
            ("DFA", Option("Quota", "30")),
            ("AppCredits", Option("Quota", "40")));

        // UpdatePools opens one pool per part from the module limits: MCD 10 goes to capture, RIA
        // 20 to indexing, DFA 30 to forms and AppCredits 40 to app credits, as the four single
        // pools below show.
        await poolManager.UpdatePools();

        await using var storage = _host.Storage();
        Assert.Equal(10, Assert.Single(storage.CapturePools).Quota);
        Assert.Equal(20, Assert.Single(storage.IndexingPools).Quota);
        Assert.Equal(30, Assert.Single(storage.FormPools).Quota);
        Assert.Equal(40, Assert.Single(storage.AppCreditPools).Quota);
        // Pools are opened even from this unsigned licence, but UpdateRequiresThroughtput refuses
        // it with this message.
        var refusal = await Assert.ThrowsAsync<InvalidOperationException>(() => poolManager.UpdateRequiresThroughtput());
        Assert.Equal("License is not valid", refusal.Message);
    }

    [Fact]
    public async Task A_job_sync_reports_the_past_day_counted_from_the_read_models_and_the_current_pools()
    {
        await withLicenceAndToken();
        // Rows are timed from one clock reading: thirty minutes, one hour and two hours ago fall
        // inside the past day, three days ago falls outside it.
        var now = DateTimeOffset.Now;
        var quota = _host.Licences.LicenseQuota;
        var queue = new QueueDto { Id = Guid.NewGuid(), Name = "Queue" };
        _indexing.Queues.Add(queue);
        // Items: only the first was added within the past day (1 added); the first and second were
        // indexed within it (2 processed); the third has never been indexed.
        _indexing.Items.AddRange(
            item(queue, now.AddHours(-1), now.AddMinutes(-30)),
            item(queue, now.AddDays(-3), now.AddHours(-2)),
            item(queue, now.AddDays(-3), null));
        await _indexing.SaveChangesAsync();
        // Forms: only the first was created within the past day (1 created), and only it counts as
        // processed. The second is Approved, not Exported, and the third was last modified three
        // days ago.
        _forms.Forms.AddRange(
            form(now.AddHours(-1), now.AddHours(-1), FormStatusEnum.Exported),
            form(now.AddDays(-3), now.AddHours(-2), FormStatusEnum.Approved),
            form(now.AddDays(-3), now.AddDays(-3), FormStatusEnum.Exported));
        await _forms.SaveChangesAsync();
        await using (var storage = _host.Storage())
        {
            Guid current = Guid.NewGuid(), old = Guid.NewGuid();
            // Each part gets a current pool whose expiry matches the licence quota's expiry, and
            // app credits and indexing also get an old pool with an earlier expiry; entries on old
            // pools are not counted.
            storage.AppCreditPools.AddRange(new AppCreditDto.PoolDto { Id = current, Expiry = quota.AppCreditQuotaExpiry!.Value, Quota = 40 },
                new AppCreditDto.PoolDto { Id = old, Expiry = new DateTime(2020, 1, 1), Quota = 40 });
            // App credits on the current pool come to 1.2 + 0.5 = 1.7, reported below as 2; the 5
            // units on the old pool are left out.
            storage.AppCreditQuotas.AddRange(appCredit(current, 1.2m), appCredit(current, 0.5m), appCredit(old, 5m));
            storage.IndexingPools.AddRange(new IndexingDto.PoolDto { Id = current, Expiry = quota.IndexingQuotaExpiry!.Value, Quota = 20 },
                new IndexingDto.PoolDto { Id = old, Expiry = new DateTime(2020, 1, 1), Quota = 20 });
            // Three indexing entries on the current pool are reported as 3, and the one on the old
            // pool is not; forms has only a current pool, with 2 entries.
            storage.IndexingQuotas.AddRange(indexing(current), indexing(current), indexing(current), indexing(old));
            storage.FormPools.Add(new FormsDto.PoolDto { Id = current, Expiry = quota.FormsQuotaExpiry!.Value, Quota = 30 });
            storage.FormQuotas.AddRange(formEntry(current), formEntry(current));
            await storage.SaveChangesAsync();
        }

        // The sync is still refused, but the single request it sent carries the statistics read
        // below.
        await Assert.ThrowsAsync<Exception>(() => _service.CheckLicense());

        var statistics = JObject.Parse(Assert.Single(_server.Requests).Body)["LicenseStatistics"]!;
        Assert.Equal((1, 2, 1, 1), ((int)statistics["IndexingItemsAdded"]!, (int)statistics["IndexingItemsProcessed"]!,
            (int)statistics["FormsCreated"]!, (int)statistics["FormsProcessed"]!));
        Assert.Equal((2L, 3L, 2L), ((long)statistics["AppCreditUsed"]!, (long)statistics["IndexingQuotaUsed"]!, (long)statistics["FormsQuotaUsed"]!));
        Assert.Equal("1.0.0", (string?)statistics["Version"]);
    }

    /// <summary>
    /// Builds an item in the given queue with one attached file whose creation and update times
    /// match the time the item was added; a null indexed time marks an item not yet indexed.
    /// </summary>
    private static ItemDto item(QueueDto queue, DateTimeOffset added, DateTimeOffset? indexed)
    {
        var id = Guid.NewGuid();
        return new ItemDto { Id = id, Queue = queue, QueueId = queue.Id, Added = added, Indexed = indexed,
            File = new FileDto { Id = Guid.NewGuid(), ItemId = id, Name = "scan.pdf", Created = added, Updated = added } };
    }

    private static FormDto form(DateTimeOffset created, DateTimeOffset modified, FormStatusEnum status) =>
        new() { Id = Guid.NewGuid(), PageId = "page", Created = created, Modified = modified, Status = status };

    /// <summary>
    /// Each app-credit entry is booked against the given pool with a fresh entity id; only Units
    /// differs between calls.
    /// </summary>
    private static AppCreditDto.QuotaEntryDto appCredit(Guid pool, decimal units) =>
        new() { Id = Guid.NewGuid(), PoolId = pool, EntityId = Guid.NewGuid(), Entity = "Item", PageId = "page", Timestamp = DateTime.UtcNow, Units = units };

    /// <summary>
    /// Each indexing entry uses one unit and a fresh processor id, so the number of entries equals
    /// the units used.
    /// </summary>
    private static IndexingDto.QuotaEntryDto indexing(Guid pool) =>
        new() { Id = Guid.NewGuid(), PoolId = pool, ProcessorId = Guid.NewGuid().ToString(), Timestamp = DateTime.UtcNow, Units = 1 };

    private static FormsDto.QuotaEntryDto formEntry(Guid pool) =>
        new() { Id = Guid.NewGuid(), PoolId = pool, SubmissionId = Guid.NewGuid(), PageId = "page", Timestamp = DateTimeOffset.UtcNow, Units = 1 };
}
