// Written for the build: the handlers of the stored report list, download and indexing view requests that
// AdministrationReportingController sends (not shipped), over the reports the reporting service (080) stores in
// StorageContext.Reports, as the forms view and delete handlers beside them. A report is RIA (indexing) or DFA
// (forms) by the kind of its configuration, as the controller's view routes name them; the download is the
// report as the reporting service makes it for its e-mails (.xlsx).
using PriraTor.WebApps.Administration.API.Models.Reporting;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Reporting;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Reports;
using PriraTor.WebApps.Reporting.Core;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;

public class GetReportHistoryRequestHandler : IRequestHandler<GetReportHistoryRequest, GetReportHistoryResponse>
{
    private readonly StorageContext _storageContext;
    private readonly SettingsManager _settingsManager;

    public GetReportHistoryRequestHandler(StorageContext storageContext, SettingsManager settingsManager)
    {
        _storageContext = storageContext;
        _settingsManager = settingsManager;
    }

    /// <summary>Pages start at 0; with no sort the newest report comes first. "-name" sorts by name descending.</summary>
    public async Task<GetReportHistoryResponse> Handle(GetReportHistoryRequest request, CancellationToken cancellationToken)
    {
        // Read whole: the store keeps times as DateTimeOffset, which not every provider orders by.
        var reports = await _storageContext.Reports.AsNoTracking().ToListAsync(cancellationToken);
        var configurations = _settingsManager.Cached.ReportConfigurations;
        var take = request.Take > 0 ? request.Take : 25;

        var items = sort(reports, request.Sort)
            .Skip(Math.Max(request.PageNumber, 0) * take)
            .Take(take)
            .Select(report => new ReportHistoryItem
            {
                Id = report.Id,
                ReportConfigurationId = report.ReportConfigurationId,
                Module = configurations.FirstOrDefault(c => c.Id == report.ReportConfigurationId) switch
                {
                    IndexingReportConfiguration => "RIA",
                    FormsReportConfiguration => "DFA",
                    _ => null
                },
                Name = report.Name,
                Description = report.Description,
                HasReportData = !string.IsNullOrEmpty(report.ReportData),
                Created = report.Created,
                Scheduled = report.Scheduled,
                Started = report.Started,
                Completed = report.Completed
            })
            .ToList();

        return new GetReportHistoryResponse { Reports = items, Count = reports.Count };
    }

    private static IEnumerable<StoredReportDto> sort(IEnumerable<StoredReportDto> reports, string sort)
    {
        var descending = sort?.FirstOrDefault() == '-';
        Func<StoredReportDto, object> key = sort?.TrimStart('-', '+').ToLowerInvariant() switch
        {
            "name" => report => report.Name,
            "description" => report => report.Description,
            "scheduled" => report => report.Scheduled,
            "started" => report => report.Started,
            "completed" => report => report.Completed,
            "created" => report => report.Created,
            _ => null
        };
        if (key == null)
            return reports.OrderByDescending(report => report.Created);
        return descending ? reports.OrderByDescending(key) : reports.OrderBy(key);
    }
}

public class DownloadReportRequestHandler : IRequestHandler<DownloadReportRequest, DownloadReportResponse>
{
    private readonly StorageContext _storageContext;
    private readonly IReportingService _reportingService;

    public DownloadReportRequestHandler(StorageContext storageContext, IReportingService reportingService)
    {
        _storageContext = storageContext;
        _reportingService = reportingService;
    }

    public async Task<DownloadReportResponse> Handle(DownloadReportRequest request, CancellationToken cancellationToken)
    {
        var report = await _storageContext.Reports.AsNoTracking().FirstOrDefaultAsync(y => y.Id == request.ReportId, cancellationToken)
                     ?? throw new KeyNotFoundException($"Unable to find report with id {request.ReportId}");
        // A report that has not run yet has no data to download.
        var data = await _reportingService.ConvertReportToExcel(report.ReportConfigurationId, report.ReportData)
                   ?? throw new KeyNotFoundException($"Report {request.ReportId} has no data");
        data.Position = 0;
        return new DownloadReportResponse { Report = data, Name = $"{report.Name}.xlsx" };
    }
}

public class ViewIndexingReportRequestHandler : IRequestHandler<ViewIndexingReportRequest, IndexingReportSheet>
{
    private readonly StorageContext _storageContext;

    public ViewIndexingReportRequestHandler(StorageContext storageContext) => _storageContext = storageContext;

    public async Task<IndexingReportSheet> Handle(ViewIndexingReportRequest request, CancellationToken cancellationToken)
    {
        var report = await _storageContext.Reports.FirstOrDefaultAsync(y => y.Id == request.ReportId, cancellationToken)
                     ?? throw new KeyNotFoundException($"Unable to find report with id {request.ReportId}");
        return JsonConvert.DeserializeObject<IndexingReportSheet>(report.ReportData);
    }
}
