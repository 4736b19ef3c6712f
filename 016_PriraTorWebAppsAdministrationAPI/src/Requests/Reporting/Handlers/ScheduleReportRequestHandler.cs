/*
 * Creates a stored report record for a report configuration found in SettingsManager's cache and
 * returns the new record's Id. Name and Description are copied from the configuration at
 * scheduling time, so later edits to the configuration do not change this record.
 */
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Reports;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers
{
    public class ScheduleReportRequestHandler : IRequestHandler<ScheduleReportRequest, Guid>
    {
        private readonly StorageContext _storageContext;
        private readonly SettingsManager _settingsManager;

        public ScheduleReportRequestHandler(StorageContext storageContext, SettingsManager settingsManager)
        {
            _storageContext = storageContext;
            _settingsManager = settingsManager;
        }

        public async Task<Guid> Handle(ScheduleReportRequest request, CancellationToken cancellationToken)
        {
            var report = _settingsManager.Cached.ReportConfigurations.Where(y => y.Id == request.ReportConfigurationId).FirstOrDefault();
            // An unknown configuration id throws KeyNotFoundException before anything is written
            // to the database.
            if (report == null)
            {
                throw new KeyNotFoundException($"Unable to find report config with id {request.ReportConfigurationId}");
            }

            StoredReportDto newReport = new() { Created = DateTimeOffset.Now, ReportConfigurationId = request.ReportConfigurationId, Name = report.Name, Description = report.Description };
            _storageContext.Reports.Add(newReport);
            await _storageContext.SaveChangesAsync();

            // Read after SaveChangesAsync so the value EF Core assigned to the key is returned.
            return newReport.Id;
        }
    }
}
