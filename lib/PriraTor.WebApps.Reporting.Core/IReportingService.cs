// Missing from the shipped parts: the reporting service 089 registers (ReportingModule) and its
// RunReportsJob calls on each run; 080's ReportingService implements it.
using System.Threading.Tasks;

namespace PriraTor.WebApps.Reporting.Core
{
    public interface IReportingService
    {
        Task ScheduleReports();

        Task RunReports();

        Task PurgeOldReports();
    }
}
