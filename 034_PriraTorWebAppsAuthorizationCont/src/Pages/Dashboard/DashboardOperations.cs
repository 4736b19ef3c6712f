/*
 * Holds the dashboard page's view operation URI inside a nested Page type.
 */
namespace PriraTor.WebApps.Authorization.Contracts.Pages.Dashboard;

public struct DashboardOperations
{
    public struct Page
    {
        public const string View = "http://webapps.prirator.com/authorization/operations/dashboard/page#view";
    }
}
