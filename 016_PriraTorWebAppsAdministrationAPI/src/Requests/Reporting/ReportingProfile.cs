// Added for the build: the report handlers here name the reporting mapping profile in this namespace; it is
// the profile in Models.Reporting.
namespace PriraTor.WebApps.Administration.API.Requests.Reporting;

internal class ReportingProfile : Models.Reporting.ReportingProfile
{
}
