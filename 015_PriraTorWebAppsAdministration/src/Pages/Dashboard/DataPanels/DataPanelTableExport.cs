/*
 * A dashboard table export panel with the same provider, data source, query and refresh settings
 * as the other connected panels.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels
{
    public class DataPanelTableExport : DataPanel, IDataPanelConnection
    {
        public string Provider { get; set; }
        public Guid? DataSourceId { get; set; }
        public Guid? DataQueryId { get; set; }
        public int RefreshRate { get; set; }
    }
}
