/*
 * Tests drive the administration API's reporting and quota controllers against an in-memory SQLite
 * storage context and a settings manager in a per-instance temporary folder, both built by the
 * constructor and torn down in Dispose. Each test writes rows straight through the storage context
 * and saves them, then calls a controller built over the IMediator resolved from the service
 * provider, so the requests reach the handlers registered from the controllers' assembly. The
 * indexing pool test builds its own provider, because its quota facade needs a licence with a
 * fixed indexing quota expiry and handlers from a second assembly.
 */
using System.IO.Abstractions;
using DocumentFormat.OpenXml.Packaging;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using PriraTor.WebApps.Administration.API.Controllers;
using PriraTor.WebApps.Administration.API.Controllers.Features;
using PriraTor.WebApps.Administration.API.Models.Features.Quota;
using PriraTor.WebApps.Administration.API.Models.Features.QuotaBreakdown;
using PriraTor.WebApps.Administration.API.Models.Reporting;
using PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Reports;
using PriraTor.WebApps.Indexing.Throughput;
using PriraTor.WebApps.Indexing.Throughput.Queries;
using PriraTor.WebApps.License;
using PriraTor.WebApps.Reporting.Core;
using PriraTor.WebApps.Reporting.Service;
using PriraTor.WebApps.Seedwork.API.Mime;
using FormPool = PriraTor.WebApps.Administration.Storage.Dto.Throughput.Forms.PoolDto;
using FormQuota = PriraTor.WebApps.Administration.Storage.Dto.Throughput.Forms.QuotaEntryDto;
using IndexingPool = PriraTor.WebApps.Administration.Storage.Dto.Throughput.Indexing.PoolDto;

namespace WebApps.Admin.Tests.AdministrationApi;

/// <summary>
/// The reports the reporting service (080) stored, listed, viewed and downloaded through the administration
/// API's reporting controller, and the forms quota of a period broken down per page and the indexing pools
/// listed a page at a time through its quota controller, over the settings store (019) on SQLite.
/// </summary>
public sealed class StoredReportsAndQuotaTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own folder, so settings files and backups of different tests
    /// never share a path; Dispose deletes it recursively.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("admin-reports-").FullName;
    /// <summary>
    /// An in-memory SQLite database exists only while its connection stays open, so this one
    /// connection is held for the whole instance and closed only in Dispose.
    /// </summary>
    private readonly SqliteConnection _connection = new("Data Source=:memory:");
    private readonly StorageContext _storage;
    private readonly SettingsManager _settings;
    private readonly ServiceProvider _services;

    public StoredReportsAndQuotaTests()
    {
        // Opened before the context is built, so EnsureCreated and every later query work on this
        // same database rather than each getting an empty one.
        _connection.Open();
        // The options are built over the open connection object rather than a connection string,
        // which keeps the context on that single in-memory database.
        _storage = new SqliteStorageContext(new DbContextOptionsBuilder().UseSqlite(_connection).Options);
        _storage.Database.EnsureCreated();
        // Tests change the settings through Cached directly and never save them, so handlers see
        // the seeded pages and report configurations through the registered cached model.
        _settings = new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "backups"), new FileSystem(), null);
        // Both the manager and its Cached model are singletons, so a handler can take either.
        // ReportingService is built in a factory so it gets the IMediator that AddMediatR
        // registers in this same provider.
        _services = new ServiceCollection()
            .AddSingleton(_settings)
            .AddSingleton(_settings.Cached)
            .AddSingleton(_storage)
            .AddSingleton<ILicenseManager>(new NoLicence())
            .AddSingleton<IReportingService>(sp => new ReportingService(_storage, sp.GetRequiredService<IMediator>(),
                NullLogger<ReportingService>.Instance, _settings, null, null))
            .AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(AdministrationReportingController).Assembly))
            .BuildServiceProvider();
    }

    /// <summary>
    /// Release order is provider, context, connection, folder: the context uses the connection, so
    /// it is disposed before the connection closes.
    /// </summary>
    public void Dispose()
    {
        _services.Dispose();
        _storage.Dispose();
        _connection.Dispose();
        Directory.Delete(_root, true);
    }

    [Fact]
    public async Task Stored_reports_are_listed_newest_first_and_a_run_one_is_viewed_and_downloaded_as_a_workbook()
    {
        // The run and the pending report point at this configuration by Id, and it is placed in
        // the cached settings that the handlers read.
        var configuration = new IndexingReportConfiguration { Id = Guid.NewGuid(), Name = "Open invoices" };
        _settings.Cached.ReportConfigurations.Add(configuration);
        // One line and no metadata columns; serialised as JSON into ReportData, it is what the
        // view returns and the download turns into a workbook.
        var sheet = new IndexingReportSheet
        {
            Lines = [new IndexingReportLine { ItemId = Guid.NewGuid(), Name = "invoice-1.pdf", PageName = "Invoices", QueueName = "Approvals", LineMetadata = [] }],
            MetadataColumns = []
        };
        // Has Completed and ReportData, so the history is expected to mark it as having report
        // data.
        var run = new StoredReportDto
        {
            Id = Guid.NewGuid(), Name = "Open invoices", ReportConfigurationId = configuration.Id, Created = DateTimeOffset.Now.AddHours(-2),
            Completed = DateTimeOffset.Now.AddHours(-1), ReportData = JsonConvert.SerializeObject(sheet)
        };
        // Only scheduled, with no ReportData, so it is expected to show no report data and to fail
        // to download.
        var pending = new StoredReportDto { Id = Guid.NewGuid(), Name = "Open invoices", ReportConfigurationId = configuration.Id, Scheduled = DateTimeOffset.Now };
        _storage.Reports.AddRange(run, pending);
        await _storage.SaveChangesAsync();
        var reporting = new AdministrationReportingController(_services.GetRequiredService<IMediator>(), new MimeMappingService());

        // IsType fails the test first if the controller returns anything other than an OK result,
        // so the casts of Value only run on the expected shape.
        var history = (GetReportHistoryResponse)Assert.IsType<OkObjectResult>(await reporting.GetGeneratedReports()).Value!;
        var viewed = (IndexingReportSheet)Assert.IsType<OkObjectResult>(await reporting.ViewRiaReport(run.Id)).Value!;
        var download = Assert.IsType<FileStreamResult>(await reporting.DownloadReport(run.Id));

        // The pending report, scheduled now, is expected first, and the run, created two hours
        // ago, second.
        Assert.Equal([pending.Id, run.Id], history.Reports.Select(r => r.Id));
        // Index 1 is the run, index 0 the pending report; the run is expected to be labelled with
        // module RIA.
        Assert.Equal((2, "RIA", true, false), (history.Count, history.Reports[1].Module, history.Reports[1].HasReportData, history.Reports[0].HasReportData));
        Assert.Equal("invoice-1.pdf", Assert.Single(viewed.Lines).Name);
        // The download name is the report name with .xlsx added, and the content type is the one
        // for that extension.
        Assert.Equal(("Open invoices.xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"), (download.FileDownloadName, download.ContentType));
        // Opened read-only, and only the single worksheet part is searched, so the name is found
        // only if it is written into the sheet itself, for example as an inline string, and not
        // only in a shared string table.
        using (var workbook = SpreadsheetDocument.Open(download.FileStream, false))
            Assert.Contains("invoice-1.pdf", workbook.WorkbookPart!.WorksheetParts.Single().Worksheet
                .Descendants<DocumentFormat.OpenXml.Spreadsheet.Text>().Select(t => t.Text));
        // A report with no data gives KeyNotFoundException rather than an empty file.
        await Assert.ThrowsAsync<KeyNotFoundException>(() => reporting.DownloadReport(pending.Id));
    }

    [Fact]
    public async Task A_forms_quota_period_is_broken_down_per_page_with_entries_of_no_page_as_legacy()
    {
        // The page with Id "leave" supplies the name "Leave" that its quota entries are reported
        // under.
        _settings.Cached.AppPages.Add(new DFAPage { Id = "leave", Name = "Leave" });
        // Expiry is the last millisecond-level instant of the period's last day: 30 June 2026 plus
        // one day is 1 July 00:00, minus 3 ms is 30 June 23:59:59.997.
        var pool = new FormPool { Id = Guid.NewGuid(), Expiry = new DateTime(2026, 6, 30).AddDays(1).AddMilliseconds(-3), Quota = 100 };
        // A pool for the May period, whose 7 units on the same page must not be counted in June.
        var other = new FormPool { Id = Guid.NewGuid(), Expiry = new DateTime(2026, 5, 31).AddDays(1).AddMilliseconds(-3), Quota = 100 };
        _storage.FormPools.AddRange(pool, other);
        _storage.FormQuotas.AddRange(
            new FormQuota { Id = Guid.NewGuid(), PoolId = pool.Id, PageId = "leave", Units = 2, Timestamp = DateTimeOffset.Now },
            new FormQuota { Id = Guid.NewGuid(), PoolId = pool.Id, PageId = "leave", Units = 3, Timestamp = DateTimeOffset.Now },
            new FormQuota { Id = Guid.NewGuid(), PoolId = pool.Id, PageId = null, Units = 1, Timestamp = DateTimeOffset.Now },
            new FormQuota { Id = Guid.NewGuid(), PoolId = other.Id, PageId = "leave", Units = 7, Timestamp = DateTimeOffset.Now });
        await _storage.SaveChangesAsync();
        var quota = new AdministrationQuotaController(_services.GetRequiredService<IMediator>());

        // The period is named by its last day. For June: page "leave" gives 2 + 3 = 5 units, the
        // entry with no page gives 1 unit as legacy quota, and the May pool's 7 units are left
        // out.
        var breakdown = (QuotaBreakdownResponseModel)Assert.IsType<OkObjectResult>(await quota.GetFormsQuotaBreakdown("2026-06-30")).Value!;
        // No pool expires at the end of July, so the handler is expected to answer OK with no
        // value.
        var none = Assert.IsType<OkObjectResult>(await quota.GetFormsQuotaBreakdown("2026-07-31")).Value;

        // Sorted by page name so the result order does not matter: "Leave" sorts before "Legacy
        // Quota".
        Assert.Equal([("Leave", 5m), ("Legacy Quota", 1m)], breakdown.Results.Select(r => (r.PageName, r.QuotaConsumed)).OrderBy(r => r.PageName));
        Assert.All(breakdown.Results, r => Assert.Equal(pool.Id, r.PoolId));
        Assert.Null(none);
    }

    [Fact]
    public async Task Expired_indexing_pools_since_a_day_are_paged_over_the_pools_expiring_after_it()
    {
        // Five pools expiring on 30 June from 2020 to 2024, all before the licence's 2026 expiry.
        var expiries = new[] { 2020, 2021, 2022, 2023, 2024 }.Select(year => new DateTime(year, 6, 30)).ToArray();
        _storage.IndexingPools.AddRange(expiries.Select(expiry => new IndexingPool { Id = Guid.NewGuid(), Expiry = expiry, Quota = 100 }));
        await _storage.SaveChangesAsync();
        // A separate provider: the quota facade reads the indexing quota expiry from this licence,
        // and the pool query handlers come from the throughput assembly.
        using var services = new ServiceCollection()
            .AddSingleton(_storage)
            .AddSingleton<ILicenseManager>(new IndexingQuotaLicence(new DateTime(2026, 6, 30)))
            .AddTransient<IQuotaFacade>(sp => new QuotaFacade(sp.GetRequiredService<ILicenseManager>(), sp.GetRequiredService<IMediator>(), null!, null!))
            .AddMediatR(cfg => cfg.RegisterServicesFromAssemblies(typeof(AdministrationQuotaController).Assembly, typeof(GetPoolsQueryHandler).Assembly))
            .BuildServiceProvider();
        var quota = new AdministrationQuotaController(services.GetRequiredService<IMediator>());

        // Expired pools since 1 January 2022, at most two: the 2020 and 2021 pools fall before
        // that day, and the page is expected to hold 2022 and 2023 in that order.
        var page = (IndexingPoolSummary[])Assert.IsType<OkObjectResult>(
            await quota.GetIndexingQuota(default, expired: true, since: new DateTimeOffset(2022, 1, 1, 0, 0, 0, TimeSpan.Zero), take: 2)).Value!;

        Assert.Equal(expiries[2..4], page.Select(p => p.Expiry));
    }
}

/// <summary>A licence whose indexing quota period ends on the given day; it licenses nothing else.</summary>
internal sealed class IndexingQuotaLicence(DateTime indexingQuotaExpiry) : ILicenseManager, ILicenseQuota
{
    /// <summary>
    /// Any path that tries to load a licence fails the test loudly.
    /// </summary>
    public void Load(Stream stream) => throw new NotSupportedException();
    public PriraTor.WebApps.Licensing.License License => null!;
    /// <summary>
    /// Returns itself, so reading the quota settings goes through the expiry given to the
    /// constructor.
    /// </summary>
    public ILicenseQuota LicenseQuota => this;
    public ILicenseStatus Status => null!;
    public string HostName => "localhost";
    /// <summary>
    /// No module is licensed: every lookup fails with a null module.
    /// </summary>
    public bool TryGetModule(string name, out PriraTor.WebApps.Licensing.Module module)
    {
        module = null!;
        return false;
    }

    /// <summary>
    /// The only expiry with a value, so only indexing quota has a current period.
    /// </summary>
    public DateTime? IndexingQuotaExpiry => indexingQuotaExpiry;
    public DateTime? FormsQuotaExpiry => null;
    public DateTime? AppCreditQuotaExpiry => null;
    public DateTime? CaptureQuotaExpiry => null;
    public string IndexingQuotaPeriod => null!;
    public string FormsQuotaPeriod => null!;
    public string AppCreditQuotaPeriod => null!;
    public string CaptureQuotaPeriod => null!;
    public bool AppCreditQuotaOverageAllowed => false;
    public bool CaptureQuotaOverageAllowed => false;
    public bool FormsQuotaOverageAllowed => false;
    public bool IndexingQuotaOverageAllowed => false;
}
