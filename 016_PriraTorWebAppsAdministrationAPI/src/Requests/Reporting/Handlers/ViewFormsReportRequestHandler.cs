/*
 * Loads one stored report by Id through EF Core and turns its ReportData JSON into a
 * FormsReportSheet with Newtonsoft.Json.
 */
using PriraTor.WebApps.Administration.API.Models.Reporting;
using PriraTor.WebApps.Administration.Storage;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers
{
    public class ViewFormsReportRequestHandler : IRequestHandler<ViewFormsReportRequest, FormsReportSheet>
    {
        public readonly StorageContext _storageContext;

        public ViewFormsReportRequestHandler(StorageContext storageContext)
        {
            _storageContext = storageContext;
        }

        public async Task<FormsReportSheet> Handle(ViewFormsReportRequest request, CancellationToken cancellationToken)
        {
            var report = await _storageContext.Reports.FirstOrDefaultAsync(y => y.Id == request.ReportId);
            // A missing Id surfaces as a KeyNotFoundException rather than a null result.
            if (report == null)
            {
                throw new KeyNotFoundException($"Unable to find report with id {request.ReportId}");
            }

            // Deserializes with the default Newtonsoft settings, so JSON properties that do not
            // match FormsReportSheet members are ignored.
            return JsonConvert.DeserializeObject<FormsReportSheet>(report.ReportData);
        }
    }
}
