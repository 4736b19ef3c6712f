/*
 * Contract for a dashboard data panel's connection: a provider name, optional data source and
 * query ids, and a refresh rate.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Dashboard.DataPanels;
public interface IDataPanelConnection
{
    string Provider { get; set; }
    Guid? DataSourceId { get; set; }
    Guid? DataQueryId { get; set; }
    int RefreshRate { get; set; }
}
