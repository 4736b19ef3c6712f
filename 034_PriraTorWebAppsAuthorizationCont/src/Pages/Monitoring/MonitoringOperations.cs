/*
 * Defines the monitoring page's view and manage operation URIs, nested under Page and differing
 * only in the fragment.
 */
namespace PriraTor.WebApps.Authorization.Contracts.Pages.Monitoring;

public struct MonitoringOperations
{
    public struct Page
    {
        public const string View = "http://webapps.prirator.com/authorization/operations/monitoring/page#view";
        public const string Manage = "http://webapps.prirator.com/authorization/operations/monitoring/page#manage";
    }
};
