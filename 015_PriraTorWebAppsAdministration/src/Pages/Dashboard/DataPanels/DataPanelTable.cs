/*
 * A dashboard table panel with a data connection and refresh rate, an export toggle and an integer
 * pagination setting.
 */
using System;

namespace PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels
{
    public class DataPanelTable : DataPanel, IDataPanelConnection
    {
        public string Provider { get; set; }
        public Guid? DataSourceId { get; set; }
        public Guid? DataQueryId { get; set; }
        public int RefreshRate { get; set; }
        public bool ShowExport { get; set; }
        public int Pagination { get; set; }
    }
}
