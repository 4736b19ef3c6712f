/*
 * Links a data panel to a provider, an optional data source and query, and a refresh rate.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels;

public interface IDataPanelConnection
{
    string Provider { get; }
    
    Guid? DataSourceId { get; set; }
    Guid? DataQueryId { get; set; }

    int RefreshRate { get; set; }
}
