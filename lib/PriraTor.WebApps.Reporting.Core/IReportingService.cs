// Missing from the shipped parts: the reporting service 089 registers (ReportingModule) and its
// RunReportsJob calls on each run; 080's ReportingService implements it. 016's report download asks it for
// a stored report as a workbook, as its e-mails attach it.
using System.Threading.Tasks;

namespace PriraTor.WebApps.Reporting.Core
{
    public interface IReportingService
    {
        Task ScheduleReports();

        Task RunReports();

        Task PurgeOldReports();

        /// <summary>The stored report data as an .xlsx workbook; null when the report holds no data.</summary>
        Task<System.IO.MemoryStream> ConvertReportToExcel(System.Guid reportConfigurationId, string reportData);
    }
}
